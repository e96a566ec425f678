/*
 * Extends BaseResponse with a record total, a timesheet item list and an unread push-notification
 * count, and the toolkit generates a change-notifying public property from each annotated field.
 */
using System.Collections.Generic;

using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdeDor.Core.Models
{
    public partial class TimesheetsResponse : BaseResponse
    {
        #region parent object's property

        [ObservableProperty]
        int totalRecords;

        [ObservableProperty]
        List<TimesheetItem> items;

        [ObservableProperty]
        int unreadPushNotificationsCount;
        #endregion
    }
}
