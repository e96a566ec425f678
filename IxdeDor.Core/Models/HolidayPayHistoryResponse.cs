/*
 * Extends BaseResponse with a total record count and a sequence of HolidayPayGroup items, both
 * raising change notifications.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class HolidayPayHistoryResponse : BaseResponse
    {
        [ObservableProperty]
        private int totalRecords;

        [ObservableProperty]
        private IEnumerable<HolidayPayGroup> items;
    }
}
