/*
 * Shows one notification passed in through Shell navigation and lets the user jump to the shift it
 * refers to. Shell fills the Notification property from the "Notification" query parameter. The
 * open command parses that notification's JSON payload and navigates to shift details with the
 * payload's record id.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Common;
using LormeDor.Services;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace LormeDor.ViewModels
{
    [QueryProperty(nameof(Notification), "Notification")]
    public partial class NotificationDetailsViewModel: BaseViewModel
    {
        /// <summary>
        /// Set by Shell from the query parameter; OpenShiftDetails reads it directly, so it must be
        /// assigned before the command runs.
        /// </summary>
        [ObservableProperty]
        private NotificationResponse notification;

        public long Id { get; set; }

        public NotificationDetailsViewModel(IPreferenceService localSettingsService, IApiService apiService, IDataService dataService, IPushNotificationsService notificationsService, IPermissionsService permissionsService) : base(localSettingsService, apiService, dataService, notificationsService, permissionsService)
        {

        }

        public override async Task OnInitializeViewModel(bool forceUpdate = false)
        {
            await base.OnInitializeViewModel();
        }

        [RelayCommand]
        private async Task OpenShiftDetails()
        {
            if (Notification.NotificationData != null)
            {
                // A payload of the JSON literal null deserializes to null, which the next check
                // catches.
                NotificationData jsonData = JsonConvert.DeserializeObject<NotificationData>(Notification.NotificationData);

                if(jsonData != null)
                {
                    if (Application.Current != null)
                    {
                        // Navigation is dispatched onto the UI thread and is skipped when there is
                        // no running Application.
                        await Application.Current.Dispatcher.DispatchAsync(async () =>
                        {
                            // For example, a RecordId of 42 gives the ShiftDetails route followed
                            // by "?Id=42".
                            await Shell.Current.GoToAsync($"{NavigationKeys.ShiftDetails}?Id={jsonData.RecordId}");
                        });
                    }
                }

            }

        }

    }


}
