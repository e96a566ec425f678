/*
 * Drives the home screen list of bookings with status A, held in GroupedShifts, plus a label that
 * depends on whether that list has entries. On initialization it first opens shift details if a
 * shift id is stored under the push-notification preference key, removes any PreloadPage from the
 * Shell stack, checks permissions, and then loads bookings and the new-notification count through
 * RunDataCall. Refresh syncs data and reruns initialization without forcing an update. Navigation
 * to shift details is dispatched through Application.Current's dispatcher and is skipped when
 * there is no current application.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Common;
using LormeDor.Services;
using LormeDor.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace LormeDor.ViewModels
{
    [QueryProperty(nameof(ShiftId), "ShiftId")]
    public partial class HomeViewModel : BaseViewModel, IQueryAttributable
    {
        public int ShiftId { get; set; }
        /// <summary>
        /// The label is computed rather than stored, so code that replaces GroupedShifts must raise
        /// OnPropertyChanged for ShiftsLabel itself, as initialization does at its end.
        /// </summary>
        public string ShiftsLabel
        {
            get
            {
                if (GroupedShifts != null && GroupedShifts.Count > 0)
                {
                    return "Shifts available for you";
                }
                else
                {
                    return "There are no new shifts available";
                }
            }
        }

        [ObservableProperty]
        private ObservableCollection<BookingItem> groupedShifts = [];


        public HomeViewModel(IPreferenceService localSettingsService, IApiService apiService,
        IDataService dataService, IPushNotificationsService notificationsService, IPermissionsService permissionsService) : base(localSettingsService, apiService,
        dataService, notificationsService, permissionsService)
        {
        }


        [RelayCommand]
        private async Task Refresh()
        {
            // With IsRefreshing cleared, OnInitializeViewModel also sets IsBusy and clears it
            // before returning, so IsBusy is already false by the time the last line runs.
            IsRefreshing = false;
            IsBusy = true;
            await SyncData();
            await OnInitializeViewModel(false);
            IsBusy = false;
        }

        [RelayCommand]
        private async Task OpenShiftDetails(BookingItem param)
        {
            if (Application.Current != null)
            { 
                await Application.Current.Dispatcher.DispatchAsync(async () =>
                {
                    // The booking id travels as the Id query parameter of the shift details route.
                    await Shell.Current.GoToAsync($"{NavigationKeys.ShiftDetails}?Id={param.BookingId}");
                });
            }
        }

        [RelayCommand]
        private async Task OpenLink() {
        }

        public async override Task OnInitializeViewModel(bool forceUpdate = false)
        {
            OnPropertyChanged(nameof(NewNotificationsCount));
            await base.OnInitializeViewModel(forceUpdate);
            // Search for any push notification id stored
            await CheckPushNotificationShift();

            // Search for PreLoadPage in stack navigation
            CleanUpNavigationStack();
            // The list is emptied before loading, so a failed or empty fetch shows no leftover
            // shifts.
            GroupedShifts = [];

            // During a pull-to-refresh the refresh indicator is already visible, so IsBusy is only
            // raised when IsRefreshing is false.
            if (!IsRefreshing) IsBusy = true;

            // Check for permissions if not already granted
            if (PermissionsService != null) await PermissionsService.CheckPermissions();

            // Sync home shifts
            var shifts = await RunDataCall(async () => await DataService.GetBookingsByFilter(BookingStatus.A), false);

            // Show new notifications count
            NewNotificationsCount = shifts == null ? 0 : shifts.NewNotificationsCount;

            // A new collection replaces the old one rather than items being added, so the change
            // is announced through the property setter. A null result or an empty Bookings
            // sequence leaves the list empty.
            if (shifts != null && shifts.Bookings?.Count() > 0) GroupedShifts = [.. shifts.Bookings];

            OnPropertyChanged(nameof(ShiftsLabel));
            IsBusy = false;
        }

        private async Task CheckPushNotificationShift() {
            // Zero, the default for int, means that no id is stored. Any other value triggers
            // navigation with OpenedFromNotification=true.
            int shiftNotificationId = Preferences.Get(Keys.ShiftPushNotification, default(int));

            if (shiftNotificationId != default(int)) {
                
                if (Application.Current != null)
                { 
                    await Application.Current.Dispatcher.DispatchAsync(async () =>
                    {
                        await Shell.Current.GoToAsync($"{NavigationKeys.ShiftDetails}?Id={shiftNotificationId}&OpenedFromNotification=true");
                    });
                }
            }
        }

        private void CleanUpNavigationStack() {
            // Only the first PreloadPage found in the stack is removed.
            var preloadPage = Shell.Current.Navigation.NavigationStack.FirstOrDefault(x => x is PreloadPage);
            if (preloadPage != null) Shell.Current.Navigation.RemovePage(preloadPage);
        }

        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // A null or empty query does nothing.
            if (query != null && query.Any())
            {
                query.TryGetValue("updateRequired", out var updateRequired);
                // Only a boolean "updateRequired" that is true starts a notification sync.
                if (updateRequired is true) await this.RunDataCall(async () => await DataService.SyncNotifications());
            }
        }
    }
}
