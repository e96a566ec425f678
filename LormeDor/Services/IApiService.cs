using System;
using IxdeDor.Core.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace LormeDor.Services
{
    /// <summary>
    /// Member names are lowercase and may be matched against configuration text, so renaming them
    /// can break parsing.
    /// </summary>
    public enum ConfigurationEnv
    {
        dev,
        prod
    }

    public interface IApiService
    {
        /// <summary>
        /// Top level initialiazation method, read B2C configuratino from the resourece bundle
        /// </summary>
        /// <returns></returns>
        Task Init();

        /// <summary>
        /// Get profile data
        /// </summary>
        /// <returns></returns>
        Task<ProfileResponse> GetProfileData();

        /// <summary>
        /// Get pay history data
        /// </summary>
        /// <returns></returns>
        Task<PayHistoryResponse> GetPayHistoryData(
            int weeks = 10
        );

        /// <summary>
        /// Download pay history payslip
        /// </summary>
        /// <returns></returns>
        Task<BaseResponse> DownloadPayHistoryItem(int payslipId, Action<System.Net.Http.HttpContent> fileDownloadCallback);

        /// <summary>
        /// Update profile data
        /// </summary>
        /// <returns></returns>
        Task<ProfileResponse> UpdateProfileData(UpdateProfileParams requestParams);

        /// <summary>
        /// Get holiday pay history data
        /// </summary>
        /// <returns></returns>
        Task<HolidayPayHistoryResponse> GetHolidayPayHistoryData(
            int taxYear
        );

        /// <summary>
        /// Verify User
        /// </summary>
        /// <returns></returns>
        Task<VerificationResponse> VerifyUser(VerifyUserParams verifyUserParams);

        /// <summary>
        /// Create password
        /// </summary>
        /// <returns></returns>
        Task<BaseResponse> CreatePassword(CreatePasswordParams createPasswordParams);

        /// <summary>
        /// Request Holiday Pay
        /// </summary>
        /// <returns></returns>
        Task<BaseResponse> RequestHolidayPay(DateTime now);

        /// <summary>
        /// Upload file to azure blob for URL
        /// </summary>
        /// <returns></returns>
        Task<FileUploadResponse> UploadFile(string filePath);

        /// <summary>
        /// Token is the first parameter so the filter can stay optional; a null filter is passed
        /// through to the implementation.
        /// </summary>
        Task<BookingsResponse> GetBookingsByFilter(CancellationToken cancellationToken, string filter = null);

        Task<BaseResponse> RejectShift(int bookingId);

        Task<BaseResponse> AcceptShift(int bookingId);
        
        Task<BaseResponse> CancelShift(int bookingId, string reason);

        Task<BaseResponse> DeleteAccount(string userObjectId);

        Task<BaseResponse> RegisterDevice(DeviceRegistrationParams deviceRegistrationParams);
        Task<NotificationsResponse> GetNotifications();

        /// <summary>
        /// Null marks all notifications as read; a given id targets a single notification.
        /// </summary>
        Task<NotificationActionResponse> MarkAllAsRead(long? notificationId = null);

        Task<NotificationCountResponse> CountUnreadNotifications();

        Task<BookingDetailsResponse> GetBookingDetails(int shiftId);

        /// <summary>
        /// Cancels only the listed date ids within the given booking, with one reason applied to
        /// all of them.
        /// </summary>
        Task<BaseResponse> CancelShiftDates(IEnumerable<int> cancelledDateRecordIds, int bookingId, string cancelledReason);

        Task<TimesheetsResponse> GetTimesheetsByFilter(CancellationToken cancellationToken, string filter = null);

        Task<TimesheetDetailsResponse> GetTimesheetDetails(int bookingId);

        Task<TimesheetDetailsResponse> UpdateTimesheetHours(UpdateTimesheetHourParams requestParams);

        Task<ExpiryDocumentsResponse> GetCandidateExpiryDocuments();
    }
}
