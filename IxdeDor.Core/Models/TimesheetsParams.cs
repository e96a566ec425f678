/*
 * Observable timesheet type: the toolkit generates a TimesheetType property that raises change
 * notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class TimesheetsParams : ObservableObject
    {
        [ObservableProperty]
        string timesheetType;
    }
}
