/*
 * Models a document with its attachment type, name and expiry date as an observable item with
 * generated change-notifying properties.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class ExpiryDocumentItem : ObservableObject
    {
        [ObservableProperty]
        private int attachmentTypeId;

        [ObservableProperty]
        private string documentName;

        [ObservableProperty]
        private DateTime expiryDate;
    }

    /// <summary>
    /// Unlike the item, this holder raises no change notifications.
    /// </summary>
    public class ExpiryDocumentsData
    {
        public IEnumerable<ExpiryDocumentItem> Documents { get; set; }
    }
}
