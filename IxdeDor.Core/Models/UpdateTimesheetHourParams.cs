/*
 * Carries a booking id, approval notes and changed timesheet dates as generated observable
 * properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models;

public partial class UpdateTimesheetHourParams : ObservableObject
{
    [ObservableProperty]
    private int bookingId;

    [ObservableProperty]
    private string approvalNotes = null!;

    /// <summary>
    /// Stays null until a sequence is assigned.
    /// </summary>
    [ObservableProperty]
    private IEnumerable<TimesheetDateItem> changedDates = null!;
}
