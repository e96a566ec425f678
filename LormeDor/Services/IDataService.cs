using IxdeDor.Core.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace LormeDor.Services
{
    /// <summary>
    /// Data service
    /// </summary>
    public interface IDataService
    {
        void Init();

        void ClearData();

        /// <summary>
        /// Get bookings by filter
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<BookingsData> GetBookingsByFilter(
            BookingStatus filter, 
            CancellationToken cancellationToken = default);


        Task<BookingItem> GetBookingItem(int id);

        /// <summary>
        /// Get pay history and updated upcoming pay records
        /// </summary>
        /// <returns></returns>
        Task<PayHistoryResponse> GetHistory();

        /// <summary>
        /// Get holiday pay history
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<HolidayPayGroup>> GetHolidayHistory();

        Task<Profile> GetProfile();

        /// <summary>
        /// Removes only the cached data for one booking status.
        /// </summary>
        void DropData(BookingStatus filter);

        Task<IEnumerable<NotificationResponse>> GetNotifications();

        Task<NotificationResponse> GetNotification(long notificationId);

        Task<TimesheetsData> GetTimesheetsByFilter(
            TimesheetStatus filter,
            CancellationToken cancellationToken);

        Task<TimesheetItem> GetTimesheetItem(int id);

        /// <summary>
        /// Separate sync methods allow refreshing one area without refreshing everything.
        /// </summary>
        Task SyncData();

        Task SyncShifts();

        /// <summary>
        /// The overload refreshes only the given status, leaving other statuses untouched.
        /// </summary>
        Task SyncShifts(BookingStatus filter);

        Task SyncHistory();

        Task SyncNotifications();

        Task SyncProfileData();

        Task SyncTimesheets();

        Task SyncTimesheets(TimesheetStatus filter);
    }
}
