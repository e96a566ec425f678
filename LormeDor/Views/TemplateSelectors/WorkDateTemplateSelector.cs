/*
 * Chooses one of three templates for each work-date item. A TimesheetWorkDate marked cancelled
 * gets Cancelled, since that check runs first. Otherwise it gets Past when the shared converter
 * reports a past date, and Default in every other case.
 */
using System.Globalization;
using IxdeDor.Core.Models;
using LormeDor.Converters;

namespace LormeDor.Views.TemplateSelectors;

public class WorkDateTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// A single converter instance is reused for every item.
    /// </summary>
    static readonly TimesheetDateIsPastConverter IsPastConverter = new();

    public DataTemplate Default { get; set; }

    public DataTemplate Past { get; set; }

    public DataTemplate Cancelled { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        if (item is TimesheetWorkDate { IsCancelled: true })
            return Cancelled;

        if ((bool)IsPastConverter.Convert(item, typeof(bool), null, CultureInfo.CurrentCulture))
            return Past;

        return Default;
    }
}
