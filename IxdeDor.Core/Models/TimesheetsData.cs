/*
 * Plain data holder pairing a sequence of timesheet items with a count of new notifications.
 */
using System.Collections.Generic;

namespace IxdeDor.Core.Models
{
    public class TimesheetsData
    {
        public IEnumerable<TimesheetItem> Timesheets { get; set; }
        public int NewNotificationsCount { get; set; }
    }
}
