/*
 * Holds one timesheet day as bindable state; each annotated field becomes a generated public
 * property that raises change notifications when set.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class TimesheetDateItem : ObservableObject
    {
        [ObservableProperty]
        private int recordId;

        [ObservableProperty]
        private DateTime bookingDate;

        /// <summary>
        /// Start and finish times are each split into hour and minute integers, with no range
        /// checks here.
        /// </summary>
        [ObservableProperty]
        private int startTimeHours;

        [ObservableProperty]
        private int startTimeMinutes;

        [ObservableProperty]
        private int finishTimeHours;

        [ObservableProperty]
        private int finishTimeMinutes;

        [ObservableProperty]
        private int breakTime;
    }
}
