/*
 * Wraps each backend operation the app needs as one async method that pairs a relative endpoint
 * path and HTTP verb with a typed parameter object, then hands the call to generic request helpers
 * inherited from BaseApiService. Reads that need no body use the two-argument ProcessRequest
 * overload, writes use the four-argument one with a request object, and the payslip download and
 * photo upload use their own base helpers. Only the two by-filter list methods accept a caller's
 * cancellation token; every other call either passes CancellationToken.None or gives no token at
 * all. The class keeps no state of its own beyond what the base holds.
 */
using IxdeDor.Core.Models;
using System.Text.Json;

namespace LormeDor.Services;
public class ApiService : BaseApiService, IApiService
{
    /// <summary>
    /// Both services go straight to the base constructor, which is where the request helpers get
    /// them.
    /// </summary>
    public ApiService(IConfigurationService configurationService, IAuthService authService) : base(configurationService, authService)
    {

    }
    /// <summary>
    /// Delegates to the configuration service's own Init and adds nothing else.
    /// </summary>
    public async Task Init()
    {
        await ConfigurationService.Init();
    }

    /// <summary>
    /// The filter string becomes BookingType in the POST body; with the default null, BookingType
    /// is set to null.
    /// </summary>
    public async Task<BookingsResponse> GetBookingsByFilter(CancellationToken cancellationToken, string filter = null)
    {
        return await ProcessRequest<BookingsParams, BookingsResponse>
            ("bookings/by-filter", HttpMethod.Post, cancellationToken,  new BookingsParams
            {
                BookingType = filter
            });
    }

    /// <summary>
    /// Weeks defaults to 10, so GetPayHistoryData() posts Weeks = 10 and GetPayHistoryData(4) posts
    /// Weeks = 4.
    /// </summary>
    public async Task<PayHistoryResponse> GetPayHistoryData(int weeks = 10)
    {
        return await ProcessRequest<PayHistoryParams, PayHistoryResponse>
            ("pay-history/pay", HttpMethod.Post, CancellationToken.None, new PayHistoryParams
            {
                Weeks = weeks
            });
    }

    public async Task<ProfileResponse> GetProfileData()
    {
        return await ProcessRequest<ProfileResponse>
            ("profile", HttpMethod.Get);
    }

    /// <summary>
    /// The payslip id is placed in the path, so 42 gives "pay-history/pay/42/download"; the
    /// callback is handed the response HttpContent so the caller reads the file itself.
    /// </summary>
    public async Task<BaseResponse> DownloadPayHistoryItem(int payslipId, Action<HttpContent> fileDownloadCallback)
    {
        return await base.ProcessRequest<BaseResponse>
            ($"pay-history/pay/{payslipId}/download", HttpMethod.Get, CancellationToken.None, false, fileDownloadCallback);
    }

    /// <summary>
    /// Sent with PUT, while the other writes in this class use POST; the response carries the
    /// profile as a ProfileResponse.
    /// </summary>
    public async Task<ProfileResponse> UpdateProfileData(UpdateProfileParams requestParams)
    {
        return await ProcessRequest<UpdateProfileParams, ProfileResponse>
            ("profile/update", HttpMethod.Put, CancellationToken.None, requestParams);
    }

    public async Task<HolidayPayHistoryResponse> GetHolidayPayHistoryData(int taxYear)
    {
        return await ProcessRequest<HolidayPayParams, HolidayPayHistoryResponse>
            ("pay-history/holiday-pay", HttpMethod.Post, CancellationToken.None, new HolidayPayParams
            {
                TaxYear = taxYear,
            });
    }

    /// <summary>
    /// The caller's parameter object is posted as is, with no fields set here.
    /// </summary>
    public async Task<VerificationResponse> VerifyUser(VerifyUserParams verifyUserParams)
    {
        return await  ProcessRequest<VerifyUserParams, VerificationResponse>
            ("account/verify-user", HttpMethod.Post, CancellationToken.None, verifyUserParams);
    }

    /// <summary>
    /// Posts to the register-user endpoint, so creating a password and registering share one call.
    /// </summary>
    public async Task<BaseResponse> CreatePassword(CreatePasswordParams createPasswordParams)
    {
        return await ProcessRequest<CreatePasswordParams, BaseResponse>
            ("account/register-user", HttpMethod.Post, CancellationToken.None, createPasswordParams);
    }

    /// <summary>
    /// The date comes from the caller rather than from the clock here, and is posted as
    /// RequestDate.
    /// </summary>
    public async Task<BaseResponse> RequestHolidayPay(DateTime now)
    {
        return await ProcessRequest<RequestHolidayPayParams, BaseResponse>
            ("pay-history/holiday-pay-request", HttpMethod.Post, CancellationToken.None, new RequestHolidayPayParams
            {
                RequestDate = now,
            });
    }

    /// <summary>
    /// The whole file is read into memory before the upload starts, and the original path is passed
    /// on alongside the bytes.
    /// </summary>
    public async Task<FileUploadResponse> UploadFile(string filePath)
    {
        byte[] fileBytes = await File.ReadAllBytesAsync(filePath); // Convert file to bytes
        return await UploadFile<FileUploadResponse>("profile/upload-photo", fileBytes, filePath);
    }

    /// <summary>
    /// Reject and accept post a BookingActionParams holding only BookingId; cancel below reuses the
    /// same type and adds CancelledReason.
    /// </summary>
    public async Task<BaseResponse> RejectShift(int bookingId)
    {
        return await this.ProcessRequest<BookingActionParams, BaseResponse>
            ("bookings/reject",  HttpMethod.Post, CancellationToken.None, new BookingActionParams {
                BookingId = bookingId,
            });
    }

    public async Task<BaseResponse> AcceptShift(int bookingId)
    {
        return await ProcessRequest<BookingActionParams, BaseResponse>
            ("bookings/accept", HttpMethod.Post, CancellationToken.None, new BookingActionParams
            {
                BookingId = bookingId,
            });
    }

    public async Task<BaseResponse> CancelShift(int bookingId, string reason)
    {
        return await ProcessRequest<BookingActionParams, BaseResponse>
            ("bookings/cancel", HttpMethod.Post, CancellationToken.None, new BookingActionParams
            {
                BookingId = bookingId,
                CancelledReason = reason,
            });
    }

    /// <summary>
    /// The account is identified by the object id string, not by a numeric id.
    /// </summary>
    public async Task<BaseResponse> DeleteAccount(string userObjectId)
    {
        return await ProcessRequest<DeletionParams, BaseResponse>
            ("account/remove-user", HttpMethod.Post, CancellationToken.None, new DeletionParams
            {
                UserObjectId = userObjectId,
            });
    }

    public async Task<BaseResponse> RegisterDevice(DeviceRegistrationParams deviceRegistrationParams)
    {
        return await ProcessRequest<DeviceRegistrationParams, BaseResponse>
            ("account/set-device", HttpMethod.Post, CancellationToken.None, deviceRegistrationParams);
    }

    public async Task<NotificationsResponse> GetNotifications()
    {
        return await ProcessRequest<NotificationsResponse>("push-notifications", HttpMethod.Get);
    }

    /// <summary>
    /// One endpoint serves both cases: NotificationId is null by default or carries a single id
    /// when one is given.
    /// </summary>
    public async Task<NotificationActionResponse> MarkAllAsRead(long? notificationId = null)
    {
        return await ProcessRequest<NotificationActionParams, NotificationActionResponse>
            ("push-notifications/mark-as-read", HttpMethod.Post, CancellationToken.None, new NotificationActionParams
            {
                NotificationId = notificationId
            });
    }

    public async Task<NotificationCountResponse> CountUnreadNotifications()
    {
        return await ProcessRequest<NotificationCountResponse>("push-notifications/count-unread", HttpMethod.Get);
    }

    /// <summary>
    /// The id is interpolated into the path, so 7 requests "bookings/7".
    /// </summary>
    public async Task<BookingDetailsResponse> GetBookingDetails(int shiftId)
    {
        return await ProcessRequest<BookingDetailsResponse>($"bookings/{shiftId}", HttpMethod.Get);
    }

    /// <summary>
    /// The id sequence is set on the params object as given, without being copied or counted here.
    /// </summary>
    public async Task<BaseResponse> CancelShiftDates(IEnumerable<int> cancelledDateRecordIds, int bookingId, string cancelledReason)
    {
        return await ProcessRequest<DatesCancellationParams, BaseResponse>
            ("bookings/cancel-dates", HttpMethod.Post, CancellationToken.None, new DatesCancellationParams
            {
                CancelledDateRecordIds = cancelledDateRecordIds,
                BookingId = bookingId,
                CancelledReason = cancelledReason
            });
    }

    /// <summary>
    /// Same shape as GetBookingsByFilter, with the filter sent as TimesheetType.
    /// </summary>
    public async Task<TimesheetsResponse> GetTimesheetsByFilter(CancellationToken cancellationToken, string filter = null)
    {
        return await ProcessRequest<TimesheetsParams, TimesheetsResponse>
            ("timesheets/by-filter", HttpMethod.Post, cancellationToken, new TimesheetsParams
            {
                TimesheetType = filter
            });
    }

    /// <summary>
    /// Timesheet details are looked up by booking id in the path, e.g. 7 gives "timesheets/7".
    /// </summary>
    public async Task<TimesheetDetailsResponse> GetTimesheetDetails(int bookingId)
    {
        return await ProcessRequest<TimesheetDetailsResponse>($"timesheets/{bookingId}", HttpMethod.Get);
    }

    /// <summary>
    /// Hours are changed with POST and the response is typed as full timesheet details.
    /// </summary>
    public async Task<TimesheetDetailsResponse> UpdateTimesheetHours(UpdateTimesheetHourParams requestParams)
    {
        return await ProcessRequest<UpdateTimesheetHourParams, TimesheetDetailsResponse>
            ("timesheets/update-hours", HttpMethod.Post, CancellationToken.None, requestParams);
    }

    public async Task<ExpiryDocumentsResponse> GetCandidateExpiryDocuments()
    {
        return await ProcessRequest<ExpiryDocumentsResponse>("candidate-document/expiry", HttpMethod.Get);
    }
}
