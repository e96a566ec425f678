/*
 * Extends BaseResponse with a total record count and a list of expiry document items, both
 * change-notifying.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class ExpiryDocumentsResponse : BaseResponse
    {
        [ObservableProperty]
        private int totalRecords;

        [ObservableProperty]
        private List<ExpiryDocumentItem> items;
    }
}
