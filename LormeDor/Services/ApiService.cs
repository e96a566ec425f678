using IxdeDor.Core.Models;
using System.Text.Json;

namespace LormeDor.Services;
/// <summary>
/// Each method maps to one back-end route through ProcessRequest. Only the two by-filter list calls
/// accept a caller's CancellationToken; every other call passes CancellationToken.None and cannot
/// be cancelled by its caller.
/// </summary>
public class ApiService : BaseApiService, IApiService
{
    public ApiService(IConfigurationService configurationService, IAuthService authService) : base(configurationService, authService)
    {

    }
    /// <summary>
    /// Delegates to ConfigurationService.Init and does nothing else.
    /// </summary>
    public async Task Init()
    {
        await ConfigurationService.Init();
    }

    /// <summary>
    /// The caller's token is passed through so a superseded filter request can be abandoned. A null
    /// filter is sent as a null BookingType.
    /// </summary>
    public async Task<BookingsResponse> GetBookingsByFilter(CancellationToken cancellationToken, string filter = null)
    {
        var result = await ProcessRequest<BookingsParams, BookingsResponse>
            ("bookings/by-filter", HttpMethod.Post, cancellationToken,  new BookingsParams
            {
                BookingType = filter
            });

        return result;
    }

    public async Task<PayHistoryResponse> GetPayHistoryData(int weeks = 10)
    {
        PayHistoryResponse result = await ProcessRequest<PayHistoryParams, PayHistoryResponse>
            ("pay-history/pay", HttpMethod.Post, CancellationToken.None, new PayHistoryParams
            {
                Weeks = weeks
            });

        return result;
    }

    public async Task<ProfileResponse> GetProfileData()
    {
        var result = await ProcessRequest<ProfileResponse>
            ("profile", HttpMethod.Get);

        return result;
    }

    /// <summary>
    /// Uses the base overload that takes a content callback, so the caller reads the payslip file
    /// inside fileDownloadCallback instead of from the returned BaseResponse.
    /// </summary>
    public async Task<BaseResponse> DownloadPayHistoryItem(int payslipId, Action<HttpContent> fileDownloadCallback)
    {
        var result = await base.ProcessRequest<BaseResponse>
            ($"pay-history/pay/{payslipId}/download", HttpMethod.Get, CancellationToken.None, false, fileDownloadCallback);
         
        return result;
    }

    public async Task<ProfileResponse> UpdateProfileData(UpdateProfileParams requestParams)
    {
        var result = await ProcessRequest<UpdateProfileParams, ProfileResponse>
            ("profile/update", HttpMethod.Put, CancellationToken.None, requestParams);

        return result;
    }

    public async Task<HolidayPayHistoryResponse> GetHolidayPayHistoryData(int taxYear)
    {
        var result = await ProcessRequest<HolidayPayParams, HolidayPayHistoryResponse>
            ("pay-history/holiday-pay", HttpMethod.Post, CancellationToken.None, new HolidayPayParams
            {
                TaxYear = taxYear,
            });

        return result;
    }

    public async Task<VerificationResponse> VerifyUser(VerifyUserParams verifyUserParams)
    {
        var result = await  ProcessRequest<VerifyUserParams, VerificationResponse>
            ("account/verify-user", HttpMethod.Post, CancellationToken.None, verifyUserParams);

        return result;
    }

    public async Task<BaseResponse> CreatePassword(CreatePasswordParams createPasswordParams)
    {
        var result = await ProcessRequest<CreatePasswordParams, BaseResponse>
            ("account/register-user", HttpMethod.Post, CancellationToken.None, createPasswordParams);

        return result;
    }

    /// <summary>
    /// The date comes from the caller rather than being taken here, so the caller decides which
    /// clock and DateTimeKind are sent.
    /// </summary>
    public async Task<BaseResponse> RequestHolidayPay(DateTime now)
    {
        var result = await ProcessRequest<RequestHolidayPayParams, BaseResponse>
            ("pay-history/holiday-pay-request", HttpMethod.Post, CancellationToken.None, new RequestHolidayPayParams
            {
                RequestDate = now,
            });

        return result;
    }

    /// <summary>
    /// The whole file is read into memory before any request is made, so a missing or unreadable
    /// path throws here and nothing is uploaded.
    /// </summary>
    public async Task<FileUploadResponse> UploadFile(string filePath)
    {
        byte[] fileBytes = await File.ReadAllBytesAsync(filePath); // Convert file to bytes
        // filePath is passed along with the bytes, so the path is still needed after the file has
        // been read.
        FileUploadResponse result = await UploadFile<FileUploadResponse>("profile/upload-photo", fileBytes, filePath);

        return result;
    }

    public async Task<BaseResponse> RejectShift(int bookingId)
    {
        var result = await this.ProcessRequest<BookingActionParams, BaseResponse>
            ("bookings/reject",  HttpMethod.Post, CancellationToken.None, new BookingActionParams {
                BookingId = bookingId,
            });

        return result;
    }

    public async Task<BaseResponse> AcceptShift(int bookingId)
    {
        var result = await ProcessRequest<BookingActionParams, BaseResponse>
            ("bookings/accept", HttpMethod.Post, CancellationToken.None, new BookingActionParams
            {
                BookingId = bookingId,
            });

        return result;
    }

    /// <summary>
    /// Unlike accept and reject, cancellation sends CancelledReason alongside the booking id.
    /// </summary>
    public async Task<BaseResponse> CancelShift(int bookingId, string reason)
    {
        var result = await ProcessRequest<BookingActionParams, BaseResponse>
            ("bookings/cancel", HttpMethod.Post, CancellationToken.None, new BookingActionParams
            {
                BookingId = bookingId,
                CancelledReason = reason,
            });

        return result;
    }

    public async Task<BaseResponse> DeleteAccount(string userObjectId)
    {
        var result = await ProcessRequest<DeletionParams, BaseResponse>
            ("account/remove-user", HttpMethod.Post, CancellationToken.None, new DeletionParams
            {
                UserObjectId = userObjectId,
            });

        return result;
    }

    public async Task<BaseResponse> RegisterDevice(DeviceRegistrationParams deviceRegistrationParams)
    {
        var result = await ProcessRequest<DeviceRegistrationParams, BaseResponse>
            ("account/set-device", HttpMethod.Post, CancellationToken.None, deviceRegistrationParams);

        return result;
    }

    public async Task<NotificationsResponse> GetNotifications()
    {
        var result = await ProcessRequest<NotificationsResponse>("push-notifications", HttpMethod.Get);

        return result;
    }

    /// <summary>
    /// The same endpoint is used with or without an id. When notificationId is null, NotificationId
    /// is sent as null.
    /// </summary>
    public async Task<NotificationActionResponse> MarkAllAsRead(long? notificationId = null)
    {
        var result = await ProcessRequest<NotificationActionParams, NotificationActionResponse>
            ("push-notifications/mark-as-read", HttpMethod.Post, CancellationToken.None, new NotificationActionParams
            {
                NotificationId = notificationId
            });

        return result;
    }

    public async Task<NotificationCountResponse> CountUnreadNotifications()
    {
        var result = await ProcessRequest<NotificationCountResponse>("push-notifications/count-unread", HttpMethod.Get);
        
        return result;
    }

    public async Task<BookingDetailsResponse> GetBookingDetails(int shiftId)
    {
        var result = await ProcessRequest<BookingDetailsResponse>($"bookings/{shiftId}", HttpMethod.Get);

        return result;
    }

    /// <summary>
    /// The sequence is assigned as it is and not copied here. A deferred query is enumerated only
    /// when the parameters are serialized, so its source must not change before then.
    /// </summary>
    public async Task<BaseResponse> CancelShiftDates(IEnumerable<int> enumerable, int bookingId, string cancelledReason)
    {
        var result = await ProcessRequest<DatesCancellationParams, BaseResponse>
            ("bookings/cancel-dates", HttpMethod.Post, CancellationToken.None, new DatesCancellationParams
            {
                CancelledDateRecordIds = enumerable,
                BookingId = bookingId,
                CancelledReason = cancelledReason
            });

        return result;
    }

    /// <summary>
    /// Mirrors GetBookingsByFilter. A null filter is sent as a null TimesheetType.
    /// </summary>
    public async Task<TimesheetsResponse> GetTimesheetsByFilter(CancellationToken cancellationToken, string filter = null)
    {
        TimesheetsResponse result = await ProcessRequest<TimesheetsParams, TimesheetsResponse>
            ("timesheets/by-filter", HttpMethod.Post, cancellationToken, new TimesheetsParams
            {
                TimesheetType = filter
            });

        return result;
    }

    /// <summary>
    /// The timesheet route is keyed by the booking id, not by a separate timesheet id.
    /// </summary>
    public async Task<TimesheetDetailsResponse> GetTimesheetDetails(int bookingId)
    {
        var result = await ProcessRequest<TimesheetDetailsResponse>($"timesheets/{bookingId}", HttpMethod.Get);

        return result;
    }

    public async Task<TimesheetDetailsResponse> UpdateTimesheetHours(UpdateTimesheetHourParams requestParams)
    {
        var result = await ProcessRequest<UpdateTimesheetHourParams, TimesheetDetailsResponse>
            ("timesheets/update-hours", HttpMethod.Post, CancellationToken.None, requestParams);

        return result;
    }

    public async Task<ExpiryDocumentsResponse> GetCandidateExpiryDocuments()
    {
        var result = await ProcessRequest<ExpiryDocumentsResponse>("candidate-document/expiry", HttpMethod.Get);

        return result;
    }
}
