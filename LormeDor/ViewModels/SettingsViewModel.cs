/*
 * Exposes settings-screen commands that each navigate through Shell to a route taken from
 * NavigationKeys. [RelayCommand] generates a bindable command property for each private method.
 * Every command first checks Application.Current and then runs its navigation on the application
 * dispatcher. The view model keeps no state of its own and passes its services straight to
 * BaseViewModel.
 */
using CommunityToolkit.Maui.Core.Extensions;
using LormeDor.Common;
using LormeDor.Services;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Dispatching;
using Plugin.Firebase.CloudMessaging.EventArgs;

namespace LormeDor.ViewModels
{
    public partial class SettingsViewModel : BaseViewModel
    {
        public SettingsViewModel(IPreferenceService localSettingsService, IApiService apiService, IDataService dataService, IPushNotificationsService notificationsService, IPermissionsService permissionsService) : base(localSettingsService, apiService, dataService, notificationsService, permissionsService)
        {
        }

        /// <summary>
        /// Adds nothing to base initialization; forceUpdate is passed through unchanged.
        /// </summary>
        public override async Task OnInitializeViewModel(bool forceUpdate = false)
        {
            await base.OnInitializeViewModel(forceUpdate);
        }

        [RelayCommand]
        private async Task OpenSecurity()
        {
            // With no current application the command ends without navigating. Otherwise the
            // command's task completes only after the dispatched GoToAsync has finished.
            if(Application.Current != null)
                await Application.Current.Dispatcher.DispatchAsync(async () =>
                {
                    // Shell.Current is read inside the dispatched lambda, so it is resolved on the
                    // dispatcher thread.
                    await Shell.Current.GoToAsync(NavigationKeys.Security);
                });
        }

        [RelayCommand]
        private async Task OpenNotificationsSettings()
        {
            if(Application.Current != null)
                await Application.Current.Dispatcher.DispatchAsync(async () =>
                {
                    await Shell.Current.GoToAsync(NavigationKeys.NotificationsPreferences);
                });
        }

        [RelayCommand]
        private async Task OpenLocations()
        {
            if(Application.Current != null)
                await Application.Current.Dispatcher.DispatchAsync(async () =>
                {
                    await Shell.Current.GoToAsync(NavigationKeys.Settings);
                });
        }
        /// <summary>
        /// The remaining commands repeat OpenSecurity's null check and dispatch pattern.
        /// </summary>
        [RelayCommand]
        private async Task OpenFavouriteVenues()
        {
            if(Application.Current != null)
                await Application.Current.Dispatcher.DispatchAsync(async () =>
                {
                    await Shell.Current.GoToAsync(NavigationKeys.Settings);
                });
        }
        [RelayCommand]
        private async Task OpenFAQs()
        {
            if(Application.Current != null)
                await Application.Current.Dispatcher.DispatchAsync(async () =>
                {
                    await Shell.Current.GoToAsync(NavigationKeys.Settings);
                });
        }
    }
}
