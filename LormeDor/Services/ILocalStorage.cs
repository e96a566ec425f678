/*
 * Declares synchronous local storage for bookings, pay and holiday history, profile,
 * notifications, timesheets and expiry documents, with bookings and timesheets inserted and
 * dropped per status filter.
 */
using System.Collections.Generic;
using IxdeDor.Core.Models;

namespace LormeDor.Services
{
    /// <summary>
    /// Local storage
    /// </summary>
    public interface ILocalStorage
    {
        void Init();
        void ClearData();

        /// <summary>
        /// Takes the status filter alongside the items, matching the filter-keyed
        /// GetBookingsByFilter and DropData.
        /// </summary>
        void InsertBookings(
            IEnumerable<BookingItem> items,
            BookingStatus filter);

        BookingsData GetBookingsByFilter(BookingStatus filter);

        BookingItem GetBookingItem(int id);

        void InsertHistory(
            IEnumerable<PayHistoryResponse> items);
        
        void InsertHolidayHistory(
            IEnumerable<HolidayPayGroup> items);

        PayHistoryResponse GetHistory();

        IEnumerable<HolidayPayGroup> GetHolidayHistory();

        Profile GetProfile();

        void InsertProfileData(
            Profile profile);

        void UpdateProfileData(
            Profile profile);

        void DropData(BookingStatus filter);

        void InsertNotifications(IEnumerable<NotificationResponse> items);

        IEnumerable<NotificationResponse> GetNotifications();

        /// <summary>
        /// Looks up one notification by a long id, while bookings and timesheets are looked up by
        /// int ids.
        /// </summary>
        NotificationResponse GetNotification(long notificationId);

        /// <summary>
        /// Add shift sent by notification
        /// </summary>
        /// <param name="notificationShift"></param>
        void AddShift(BookingItem notificationShift);

        TimesheetsData GetTimesheetsByFilter(TimesheetStatus filter);

        TimesheetItem GetTimesheetItem(int id);

        void DropTimesheetData(TimesheetStatus filter);

        /// <summary>
        /// Takes the status filter alongside the items, mirroring InsertBookings for the
        /// TimesheetStatus-keyed GetTimesheetsByFilter and DropTimesheetData.
        /// </summary>
        void InsertTimesheets(IEnumerable<TimesheetItem> items, TimesheetStatus filter);

        ExpiryDocumentsData GetCandidateExpiryDocuments();

        /// <summary>
        /// Expiry documents carry no filter, so this drop takes no argument.
        /// </summary>
        void DropExpiryDocumentData();

        void InsertExpiryDocuments(IEnumerable<ExpiryDocumentItem> items);
    }
}
