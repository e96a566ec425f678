using LormeDor.Common;
using LormeDor.Services;

namespace LormeDor.ViewModels;

public partial class PreloadViewModel(
    IPreferenceService localSettingsService,
    IApiService apiService,
    IDataService dataService,
    IPushNotificationsService notificationsService,
    IPermissionsService permissionsService)
    : BaseViewModel(localSettingsService, apiService, dataService, notificationsService, permissionsService)
{
    public override async Task OnInitializeViewModel(bool forceUpdate = false)
    {
        IsBusy = true;
        // The cache is filled before the profile is read from it.
        await SyncData();
        await base.OnInitializeViewModel(forceUpdate);

        if (LocalSettingsService.AllowNotifications)
            await RegisterDevice([], true);

        IsBusy = false;

        // A token refused during the sync has already sent the user to sign-in.
        if (await IsUserLoggedIn())
            await NavigateTo(NavigationKeys.Main);
    }
}
