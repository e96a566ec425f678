/*
 * A list that copies the given items and carries a title alongside them.
 */
using System.Collections.Generic;

namespace LormeDor.Tools
{
    public class GroupedList<T> : List<T>
    {
        public string Title { get; set; }

        public GroupedList(string title, IEnumerable<T> data) : base(data)
        {
            Title = title;
        }
    }
}
