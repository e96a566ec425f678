/*
 * Adds a single timesheet to the base response, exposed through a generated property that notifies
 * on change.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class TimesheetDetailsResponse : BaseResponse
    {
        [ObservableProperty]
        private TimesheetItem timesheet;
    }
}
