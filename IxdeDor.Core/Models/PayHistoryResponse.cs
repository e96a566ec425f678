/*
 * Carries a pay-history reply: tax-year hour and net-pay totals, a record count, the last
 * completed payroll period and the item list, each exposed as a change-notifying property
 * generated from its field.
 */
using System.Collections.Generic;
using LiteDB;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using IxdeDor.Core.Models;

namespace IxdeDor.Core.Models
{
    public partial class PayHistoryResponse : BaseResponse
    {
        [ObservableProperty, AllowNull] LastCompletedPayrollPayPeriod lastCompletedPayrollPayPeriod;
        [ObservableProperty] double totalHoursWorkedForCurrentTaxYear;
        [ObservableProperty] double totalNetPayForCurrentTaxYear;
        [ObservableProperty] int totalRecords;

        [ObservableProperty, AllowNull] System.Collections.Generic.IEnumerable<PayHistoryItem> items;

        /// <summary>
        /// Used as the LiteDB document key and left out of JSON serialization.
        /// </summary>
        [BsonId, JsonIgnore]
        int id;
    }
}
