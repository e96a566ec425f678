/*
 * Describes a cancellation of dated records for one booking: the record ids to cancel, a reason,
 * and the booking id, each change-notifying.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class DatesCancellationParams : ObservableObject
    {
        [ObservableProperty]
        private IEnumerable<int> cancelledDateRecordIds;

        [ObservableProperty]
        private string cancelledReason;

        [ObservableProperty]
        private int bookingId;
    }
}
