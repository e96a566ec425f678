/*
 * Serves booking, timesheet, pay, notification, profile and expiry-document data from one of two
 * sources, depending on ConfigurationService.LocalCacheEnabled. When the flag is off, each read
 * calls ApiService directly and returns null if the response or its payload is null, and the cache
 * writes do nothing. When it is on, reads come from LocalStorage, and SyncData refreshes that
 * store from the API one category after another. Each Sync method replaces or adds cached rows
 * only after a successful response, so a failed call leaves the previous cached data in place.
 */
using IxdeDor.Core.Models;

namespace LormeDor.Services;

public class DataService : IDataService
{
    public IConfigurationService ConfigurationService { get; set; }

    public ILocalStorage LocalStorage { get; set; }

    public IApiService ApiService { get; set; }

    /// <summary>
    /// The three dependencies are stored in public settable properties, so callers can replace any
    /// of them after construction; every method reads them at call time.
    /// </summary>
    public DataService(IConfigurationService configurationService, ILocalStorage localStorage, IApiService apiService)
    {
        ConfigurationService = configurationService;
        LocalStorage = localStorage;
        ApiService = apiService;
    }

    /// <summary>
    /// Runs whether or not the local cache is enabled, as does ClearData below.
    /// </summary>
    public void Init()
    {
        LocalStorage.Init();
    }

    public void ClearData()
    {
        LocalStorage.ClearData();
    }

    /// <summary>
    /// Does nothing when the cache is disabled, so a shift added in that mode is never stored.
    /// </summary>
    public void AddShift(BookingItem shift)
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            return;
        }
        LocalStorage.AddShift(shift);
    }

    public void DropData(BookingStatus filter)
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            return;
        }
        LocalStorage.DropData(filter);
    }

    public async Task<BookingItem> GetBookingItem(int id)
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            var response = await ApiService.GetBookingDetails(id);
            if (response != null && response.Booking != null)
            {
                return response.Booking;
            }
            return null;
        }

        return LocalStorage.GetBookingItem(id);
    }

    /// <summary>
    /// The enum name is sent as the API filter string, so BookingStatus.A becomes "A". The API's
    /// unread push-notification count is copied into NewNotificationsCount alongside the items.
    /// </summary>
    public async Task<BookingsData> GetBookingsByFilter(BookingStatus filter, CancellationToken cancellationToken)
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            var response = await ApiService.GetBookingsByFilter(cancellationToken, filter.ToString());
            if (response != null && response.Items != null)
            {
                return new BookingsData
                {
                    Bookings = response.Items,
                    NewNotificationsCount = response.UnreadPushNotificationsCount
                };
            }
            return null;
        }

        return LocalStorage.GetBookingsByFilter(filter);
    }

    public async Task<PayHistoryResponse> GetHistory()
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            // The API is passed the literal 10. SyncHistory passes the same value when it fills
            // the cache.
            var response = await ApiService.GetPayHistoryData(10);
            if (response != null)
            {
                return response;
            }
            return null;
        }

        return LocalStorage.GetHistory();
    }

    public async Task<IEnumerable<HolidayPayGroup>> GetHolidayHistory()
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            // The year comes from the device's local clock, so a call made on 1 January asks for
            // the new year only.
            var response = await ApiService.GetHolidayPayHistoryData(DateTime.Now.Year);
            if (response != null && response.Items != null)
            {
                return response.Items;
            }
            return null;
        }

        return LocalStorage.GetHolidayHistory();
    }

    public async Task<NotificationResponse> GetNotification(long notificationId)
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            // There is no single-notification call, so the whole list is fetched and the first
            // item with a matching id is returned, or null if none matches.
            var response = await ApiService.GetNotifications();
            if (response != null && response.Items != null)
            {
                return response.Items.FirstOrDefault(x => x.NotificationId.Equals(notificationId));
            }
            return null;
        }

        return LocalStorage.GetNotification(notificationId);
    }

    public async Task<IEnumerable<NotificationResponse>> GetNotifications()
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            var response = await ApiService.GetNotifications();
            if (response != null && response.Items != null)
            {
                return response.Items;
            }
            return null;
        }

        return LocalStorage.GetNotifications();
    }

    public async Task<Profile> GetProfile()
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            var response = await ApiService.GetProfileData();
            if (response != null && response.Profile != null)
            {
                return response.Profile;
            }
            return null;
        }

        // This is the only cached read with an API fallback. If the store has no profile, the API
        // is asked, and a null response also yields null through the ?. operator. The fetched
        // profile is returned but not written to LocalStorage.
        return LocalStorage.GetProfile() ?? (await ApiService.GetProfileData())?.Profile;
    }

    public async Task<TimesheetsData> GetTimesheetsByFilter(TimesheetStatus filter, CancellationToken cancellationToken)
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            var response = await ApiService.GetTimesheetsByFilter(cancellationToken, filter.ToString());
            if (response != null && response.Items != null)
            {
                return new TimesheetsData
                {
                    Timesheets = response.Items,
                    NewNotificationsCount = response.UnreadPushNotificationsCount
                };
            }
            return null;
        }

        return LocalStorage.GetTimesheetsByFilter(filter);
    }

    public async Task<TimesheetItem> GetTimesheetItem(int id)
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            var response = await ApiService.GetTimesheetDetails(id);
            if (response != null && response.Timesheet != null)
            {
                return response.Timesheet;
            }
            return null;
        }

        return LocalStorage.GetTimesheetItem(id);
    }

    public async Task<ExpiryDocumentsData> GetCandidateExpiryDocuments()
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            var response = await ApiService.GetCandidateExpiryDocuments();
            if (response != null && response.Items != null)
            {
                return new ExpiryDocumentsData
                {
                    Documents = response.Items
                };
            }
            return null;
        }

        return LocalStorage.GetCandidateExpiryDocuments();
    }

    /// <summary>
    /// Only this entry point checks the cache flag. The individual Sync methods below write to
    /// LocalStorage even when the cache is disabled. The steps run one after another, so an
    /// exception in one stops all later steps.
    /// </summary>
    public async Task SyncData()
    {
        if (!ConfigurationService.LocalCacheEnabled)
        {
            return;
        }
        await SyncProfileData();
        await SyncNotifications();
        await SyncShifts();
        await SyncHistory();
        await SyncTimesheets();
        await SyncExpiryDocuments();
    }

    /// <summary>
    /// Each status is fetched and stored separately, in the order A, U, C, S, with one API call per
    /// status.
    /// </summary>
    public async Task SyncShifts()
    {
        await SyncShifts(BookingStatus.A);
        await SyncShifts(BookingStatus.U);
        await SyncShifts(BookingStatus.C);
        await SyncShifts(BookingStatus.S);
    }

    public async Task SyncShifts(BookingStatus filter)
    {
        // CancellationToken.None means a sync cannot be cancelled part-way.
        var response = await ApiService.GetBookingsByFilter(CancellationToken.None, filter.ToString());
        if (response != null && response.IsSuccessful)
        {
            // The old rows for this status are dropped only after a successful response and right
            // before the insert. A failed call therefore keeps the stale list rather than leaving
            // it empty.
            LocalStorage.DropData(filter);
            LocalStorage.InsertBookings(response.Items, filter);
        }
    }

    public async Task SyncHistory()
    {
        // Pay history is inserted without a drop first, wrapped in a one-item list. The holiday
        // request below runs even if this one fails.
        var response = await ApiService.GetPayHistoryData(10);
        if (response != null && response.IsSuccessful)
        {
            LocalStorage.InsertHistory(new List<PayHistoryResponse> { response });
        }

        var holidayPayResponse = await ApiService.GetHolidayPayHistoryData(DateTime.Now.Year);
        if (holidayPayResponse != null && holidayPayResponse.IsSuccessful)
        {
            LocalStorage.InsertHolidayHistory(holidayPayResponse.Items);
        }
    }

    public async Task SyncNotifications()
    {
        // Notifications are inserted with no preceding drop, unlike shifts, timesheets and expiry
        // documents.
        var response = await ApiService.GetNotifications();
        if (response != null && response.IsSuccessful)
        {
            LocalStorage.InsertNotifications(response.Items);
        }
    }

    public async Task SyncProfileData()
    {
        var response = await ApiService.GetProfileData();
        // The comparison with true treats a null response the same as an unsuccessful one.
        if (response?.IsSuccessful == true)
        {
            LocalStorage.InsertProfileData(response.Profile);
        }
    }

    public async Task SyncTimesheets()
    {
        // One API call per status, in the order P, A, S.
        await SyncTimesheets(TimesheetStatus.P);
        await SyncTimesheets(TimesheetStatus.A);
        await SyncTimesheets(TimesheetStatus.S);
    }

    /// <summary>
    /// The drop is scoped to this status, so syncing Pending timesheets leaves Approved and Paid
    /// entries untouched.
    /// </summary>
    public async Task SyncTimesheets(TimesheetStatus filter)
    {
        var response = await ApiService.GetTimesheetsByFilter(CancellationToken.None, filter.ToString());
        if (response != null && response.IsSuccessful)
        {
            LocalStorage.DropTimesheetData(filter);
            LocalStorage.InsertTimesheets(response.Items, filter);
        }
    }

    public async Task SyncExpiryDocuments()
    {
        // The document cache has no status split, so the whole set is dropped and then refilled
        // from a single successful response.
        var response = await ApiService.GetCandidateExpiryDocuments();
        if (response != null && response.IsSuccessful)
        {
            LocalStorage.DropExpiryDocumentData();
            LocalStorage.InsertExpiryDocuments(response.Items);
        }
    }
}

/// <summary>
/// Created with the parameterless base constructor only, so it carries the default Exception
/// message and no inner exception.
/// </summary>
public class DeviceOfflineException : Exception
{
    public DeviceOfflineException() : base()
    {
    }
}

/// <summary>
/// Like DeviceOfflineException, it has only a parameterless constructor and adds no members.
/// </summary>
public class TokenExpiredException : Exception
{
    public TokenExpiredException() : base()
    {
    }
}
