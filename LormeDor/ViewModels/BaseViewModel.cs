/*
 * Base view model for the app's screens. It holds the common services and the busy, refreshing and
 * loaded flags, loads the signed-in worker's profile, and routes service calls through RunDataCall
 * so that failures become user messages rather than exceptions. Callers read a null or false
 * result as a call that failed and was already reported. Sign-in state is the presence of a token
 * in SecureStorage, and HandleError removes that token when a session expires. Navigation and
 * popups are marshalled to the UI thread through the application dispatcher.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Common;
using LormeDor.Helpers;
using LormeDor.Services;
using LormeDor.Views.Popups;
using Microsoft.AppCenter.Crashes;

namespace LormeDor.ViewModels;

public partial class BaseViewModel : ObservableObject
{
    public IPreferenceService LocalSettingsService { get; }

    public IApiService ApiService { get; }

    public IDataService DataService { get; }

    public IPushNotificationsService PushNotificationsService { get; }

    public IPermissionsService PermissionsService { get; }

    [ObservableProperty]
    private bool isBusy;

    [ObservableProperty]
    private bool isRefreshing;

    [ObservableProperty]
    private bool isDataLoaded;

    /// <summary>
    /// Kept in Preferences, so every page reads the same count, as the cached lists do.
    /// </summary>
    public int NewNotificationsCount
    {
        // Defaults to 0 when nothing has been stored yet.
        get => Preferences.Get(Keys.NewNotificationsCount, 0);
        set
        {
            Preferences.Set(Keys.NewNotificationsCount, value);
            // Only this instance raises the change, so other live view models show the new count
            // only after they read it again.
            OnPropertyChanged();
        }
    }

    [ObservableProperty]
    private Profile profile;

    public BaseViewModel(IPreferenceService localSettingsService, IApiService apiService, IDataService dataService, IPushNotificationsService notificationsService, IPermissionsService permissionsService)
    {
        LocalSettingsService = localSettingsService;
        ApiService = apiService;
        DataService = dataService;
        PushNotificationsService = notificationsService;
        PermissionsService = permissionsService;
    }

    /// <summary>
    /// Loads the signed-in worker's profile once per view model, or again when forced.
    /// </summary>
    public virtual async Task OnInitializeViewModel(bool forceUpdate = false)
    {
        // The profile is not fetched again once loaded unless forced, and nothing is fetched while
        // signed out.
        if ((Profile == null || forceUpdate) && await IsUserLoggedIn())
        {
            // Passing false means an empty cache gives null with no message; the previous Profile
            // is then kept.
            var profile = await RunDataCall(() => DataService.GetProfile(), false);
            if (profile != null) Profile = profile;
        }
    }

    public virtual Task OnDeinitializeViewModel() => Task.CompletedTask;

    public async Task<bool> IsUserLoggedIn()
    {
        var token = await SecureStorage.Default.GetAsync(Keys.Token);
        // An empty stored token counts as signed out, the same as no token.
        return !string.IsNullOrEmpty(token);
    }

    public async Task UpdateNewNotificationsCount()
    {
        if (!await IsUserLoggedIn()) return;

        var response = await RunDataCall(() => ApiService.CountUnreadNotifications(), false);
        // A failed or unsuccessful answer leaves the stored count unchanged.
        if (response?.IsSuccessful == true) SetNewNotificationsCount(response.Count);
    }

    protected void SetNewNotificationsCount(int count) => NewNotificationsCount = count;

    public async Task SyncData()
    {
        // The sync date and the badge count are updated only when the sync finished without an
        // exception.
        if (await RunDataCall(DataService.SyncData))
        {
            // Local time, not UTC.
            LocalSettingsService.LastSyncDate = DateTime.Now;
            await UpdateNewNotificationsCount();
        }
    }

    public async Task RegisterDevice(List<string> tags, bool allowNotifications)
    {
        // With the default flag, a null token shows the "No data" message before the method
        // returns.
        var token = await RunDataCall(() => PushNotificationsService.GetRegistrationToken());
        if (token == null) return;

        var result = await RunDataCall(() => ApiService.RegisterDevice(new DeviceRegistrationParams
        {
            UserObjectId = Profile?.UserObjectId,
            DeviceToken = token,
            Tags = tags,
            AllowNotifications = allowNotifications,
            DeviceTypeId = Extentions.DeviceInfoToEnum()
        }));

        // The preference follows the server only when registration succeeded, so a failed attempt
        // keeps the previous choice.
        if (result?.IsSuccessful == true) LocalSettingsService.AllowNotifications = allowNotifications;
    }

    /// <summary>
    /// Runs a data call; any failure, or no data when throwWhenNoData is set, is shown to the user
    /// and gives default.
    /// </summary>
    public async Task<T> RunDataCall<T>(Func<Task<T>> dataCall, bool throwWhenNoData = true)
    {
        try
        {
            var result = await dataCall();
            // The flag only controls the message; null is returned either way, so callers must
            // check for it.
            if (result == null && throwWhenNoData)
                await ShowMessage("Error", "No data was received. Please try again later.");
            return result;
        }
        catch (Exception e)
        {
            await HandleError(e);
            // This is null for reference results and 0 or false for value types, which callers
            // treat as a failed call.
            return default;
        }
    }

    /// <summary>
    /// Gives false when the call failed.
    /// </summary>
    public async Task<bool> RunDataCall(Func<Task> dataCall)
    {
        try
        {
            await dataCall();
            return true;
        }
        catch (Exception e)
        {
            await HandleError(e);
            return false;
        }
    }

    private async Task HandleError(Exception e)
    {
        // Offline and expired-session errors are expected and are not sent to App Center;
        // everything else is tracked there before the generic message.
        switch (e)
        {
            case DeviceOfflineException:
                await ShowMessage("No Internet Connection", "Your device is offline. Please check your internet connection and try again.");
                break;
            case TokenExpiredException:
                // Calls still running when the token was dropped fail the same way; one sign-out
                // is enough.
                if (!await IsUserLoggedIn()) break;
                // The token is removed before navigating, so the sign-in page appears with the
                // user already signed out, and the message then shows over it.
                SecureStorage.Default.Remove(Keys.Token);
                await NavigateTo(NavigationKeys.Authorization);
                await ShowMessage("Session Expired", "Your session has expired. Please log in again.");
                break;
            default:
                Crashes.TrackError(e);
                await ShowMessage("Error", "Something went wrong. Please try again later.");
                break;
        }
    }

    /// <summary>
    /// Kept per instance, so separate view models can each show a message at the same time.
    /// </summary>
    private bool _messageShown;

    /// <summary>
    /// One message at a time: failures reported while a message is open are not stacked on it.
    /// </summary>
    protected async Task ShowMessage(string title, string message)
    {
        if (Application.Current == null || _messageShown) return;

        _messageShown = true;
        try
        {
            // ShowPopupAsync completes when the popup is closed, so the flag stays set while the
            // popup is on screen; with no current page nothing is shown.
            await Application.Current.Dispatcher.DispatchAsync(async () =>
            {
                if (Shell.Current?.CurrentPage != null)
                    await Shell.Current.CurrentPage.ShowPopupAsync(new MessagePopup(title, message));
            });
        }
        finally
        {
            // Reset in finally, so a popup that throws cannot block every later message.
            _messageShown = false;
        }
    }

    protected static async Task NavigateTo(string route, IDictionary<string, object> parameters = null)
    {
        if (Application.Current == null) return;

        // Dispatched because callers resume after awaits that may not be on the UI thread, where
        // Shell navigation must run.
        await Application.Current.Dispatcher.DispatchAsync(async () =>
        {
            // Parameters go through Shell navigation, and the target page receives them as query
            // attributes; ".." goes back one page.
            if (parameters == null)
                await Shell.Current.GoToAsync(route);
            else
                await Shell.Current.GoToAsync(route, parameters);
        });
    }

    /// <summary>
    /// The toolkit generates NavigateBackCommand, OpenProfileCommand and OpenNotificationsCommand
    /// from these methods for binding.
    /// </summary>
    [RelayCommand]
    private Task NavigateBack() => NavigateTo("..");

    [RelayCommand]
    private Task OpenProfile() => NavigateTo(NavigationKeys.Profile);

    [RelayCommand]
    private Task OpenNotifications() => NavigateTo(NavigationKeys.Notifications);
}
