/*
 * Decides the first route at startup. It initializes the API and data services, then checks
 * whether the user is logged in. If not, or if the profile cannot be loaded, it navigates to the
 * authorization route. Otherwise it stores the profile and goes to the preload route. IsBusy is
 * set for the whole sequence and cleared on both exit paths.
 */
using System;
using System.Threading.Tasks;
using LormeDor.Common;
using LormeDor.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;

namespace LormeDor.ViewModels
{
    public class InitialViewModel : BaseViewModel
    {
        public IAuthService AuthenticationService {
            get;
            set;
        }
        public int ShiftId {
            get;
            set;
        }

        public InitialViewModel(IAuthService authenticationService, IPreferenceService localSettingsService, IApiService apiService,
        IDataService dataService, IPushNotificationsService notificationsService, IPermissionsService permissionsService) : base(localSettingsService, apiService,
        dataService, notificationsService, permissionsService)
        {
            AuthenticationService = authenticationService;
        }

        public async override Task OnInitializeViewModel(bool forceUpdate = false)
        {
            IsBusy = true;
            // Both services are initialized before the login check and the profile call, which
            // rely on them.
            await ApiService.Init();
            DataService.Init();
            var isLoggedIn = await IsUserLoggedIn();

            if (!isLoggedIn)
            {
                if (Application.Current != null)
                {
                    await Application.Current.Dispatcher.DispatchAsync(async () =>
                    {
                        await Shell.Current.GoToAsync(NavigationKeys.Authorization);
                    });
                }
                IsBusy = false;
                // This early return skips the profile load entirely, so IsBusy must be cleared
                // here as well.
                return;
            }

            // A null result, for example when RunDataCall returns nothing for a failed call, sends
            // the user to authorization instead of preload.
            var profile = await RunDataCall(async () => await DataService.GetProfile(), false);
            if (profile != null) {
                // The profile is stored on the view model before navigating, so it is already set
                // when the preload page opens.
                Profile = profile;
                if (Application.Current != null)
                {
                    await Application.Current.Dispatcher.DispatchAsync(async () =>
                    {
                        await Shell.Current.GoToAsync(NavigationKeys.PreLoad);
                    });
                }
            } else
            {
                if (Application.Current != null)
                {
                    await Application.Current.Dispatcher.DispatchAsync(async () =>
                    {
                        await Shell.Current.GoToAsync(NavigationKeys.Authorization);
                    });
                }
            }

            IsBusy = false;
            return;
        }
    }
}
