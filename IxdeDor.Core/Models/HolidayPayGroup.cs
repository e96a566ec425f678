/*
 * Holds one tax year's holiday pay totals and items as an observable model keyed by id in LiteDB,
 * and derives whether a request is allowed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LiteDB;
using System.Text.Json.Serialization;

namespace IxdeDor.Core.Models
{
    public partial class HolidayPayGroup : ObservableObject
    {
        [JsonIgnore][BsonId] int id;
        [ObservableProperty] private int taxYear;
        [ObservableProperty] private bool currentTaxYear;
        /// <summary>
        /// Changing either total also raises a change notice for RequestHolidayPayEnabled, so
        /// bindings re-read it.
        /// </summary>
        [ObservableProperty][NotifyPropertyChangedFor(nameof(RequestHolidayPayEnabled))] private double totalAccruedAmount;
        [ObservableProperty][NotifyPropertyChangedFor(nameof(RequestHolidayPayEnabled))] private double totalPaidAmount;
        [ObservableProperty] private double totalAvailableToPay;
        [ObservableProperty] private int totalRecords;
        [ObservableProperty] private IEnumerable<HolidayPayItem> items;

        [JsonIgnore]
        public bool RequestHolidayPayEnabled
        {
            // For example, accrued 500 and paid 300 with TaxYear equal to the current calendar
            // year gives true; equal totals give false.
            get => TotalAccruedAmount > TotalPaidAmount && TaxYear.Equals(DateTime.Now.Year);
        }
    }
}
