/*
 * Edits the user's push-notification preference. On initialization the stored AllowNotifications
 * flag is copied into the bindable property. Saving registers the device with the current tags and
 * that flag.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LormeDor.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace LormeDor.ViewModels
{
    public partial class NotificationsPreferencesViewModel: BaseViewModel
    {
        [ObservableProperty]
        private bool allowNotifications;

        [ObservableProperty]
        private ObservableCollection<string> tags;

        public NotificationsPreferencesViewModel(IPreferenceService localSettingsService, IApiService apiService, IDataService dataService, IPushNotificationsService notificationsService, IPermissionsService permissionsService) : base(localSettingsService, apiService, dataService, notificationsService, permissionsService)
        {

        }

        public override async Task OnInitializeViewModel(bool forceUpdate = false)
        {
            await base.OnInitializeViewModel(forceUpdate);

            // Loads only on first initialization or when forced, so returning to the page keeps
            // edits that have not been saved.
            if (!IsDataLoaded || forceUpdate)
            {
                AllowNotifications = LocalSettingsService.AllowNotifications;

                IsDataLoaded = true;

            }

        }

        [RelayCommand]
        private async Task SaveChanges()
        {
            IsBusy = true;

            // A null Tags collection passes null instead of throwing.
            await this.RegisterDevice(Tags?.ToList(), this.AllowNotifications);

            IsBusy = false;
        }

    }
}
