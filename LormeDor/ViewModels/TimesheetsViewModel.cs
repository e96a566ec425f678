/*
 * Shows timesheets for one status at a time and reloads them on a filter change, a pull,
 * initialization or a navigation query. Filter switches, refreshes and query reloads each hold a
 * one-slot semaphore while they fetch, so their list replacements happen one after another. Every
 * load goes through UpdatedTimesheets, which asks the data service for the chosen status, stores
 * the notification count and replaces the whole list. The status last asked for lives in
 * _currentFilter, and refresh and query reloads reuse it, doing nothing until a filter has been
 * set.
 */
using System.Collections.Generic;
using System.Linq;

using AppCenterCrashes = Microsoft.AppCenter.Crashes.Crashes;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using IxdeDor.Core.Models;

using LormeDor.Common;
using LormeDor.Services;

namespace LormeDor.ViewModels
{
    public partial class TimesheetsViewModel : BaseViewModel, IQueryAttributable
    {
        [ObservableProperty]
        List<TimesheetItem> timesheets;

        [ObservableProperty]
        TimesheetStatus presentationType;

        /// <summary>
        /// Null until a filter has been chosen; FilterTimesheets always loads while it is null.
        /// </summary>
        private TimesheetStatus? _currentFilter;

        [ObservableProperty]
        private bool isRadioButtonsActive;

        /// <summary>
        /// Source of the token passed to the latest fetch; replaced by each filter switch and
        /// refresh.
        /// </summary>
        private CancellationTokenSource _cts;
        public TimesheetsViewModel(
            IPreferenceService localSettingsService,
            IApiService apiService,
            IDataService dataService,
            IPushNotificationsService notificationsService,
            IPermissionsService permissionsService)
            : base(localSettingsService, apiService, dataService, notificationsService, permissionsService)
        {
            // Starts as an empty list so bindings see no null before the first load.
            Timesheets = [];
        }

        public override async Task OnInitializeViewModel(bool forceUpdate = false)
        {
           // Raised before base initialization so bound views re-read the count.
           OnPropertyChanged(nameof(NewNotificationsCount));

            await base.OnInitializeViewModel(forceUpdate);

            // Loads on the first call or when forced; later unforced calls keep the current list.
            if (!IsDataLoaded | forceUpdate)
            {
                PresentationType = TimesheetStatus.P;
                // Cleared so FilterTimesheets loads even when Pending is already the current filter.
                _currentFilter = null;
                await FilterTimesheets(PresentationType);

                IsDataLoaded = true;
            }
        }

        /// <summary>
        /// One slot, so only one reload holds it at a time.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        private bool _refreshRunning;
        [RelayCommand]
        async Task Refresh()
        {
            try
            {
                await _semaphore.WaitAsync();

                // The flag is set while a sync runs and cleared when it ends, so every pull syncs and
                // reloads.
                if (_refreshRunning)
                {
                    _refreshRunning = false;
                    return;
                }

                _refreshRunning = true;

                IsRadioButtonsActive = false;

                IsBusy = true;

                // Cleared at once; IsBusy carries the busy state for the rest of the refresh.
                IsRefreshing = false;

                await RunDataCall(async () =>
                {
                    await DataService.SyncTimesheets();
                });

                if (_cts != null)
                {
                    // Cancels the token handed to the previous fetch before a new source replaces
                    // it.
                    if (_cts.Token.CanBeCanceled) await _cts.CancelAsync();
                }

                _cts = new CancellationTokenSource();

                // Without a chosen filter, only the sync runs and the list is left as it is.
                if (_currentFilter != null)
                {
                    await UpdatedTimesheets(_currentFilter.Value, _cts.Token);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
                _refreshRunning = false;

                _semaphore.Release();

                await Task.Delay(100);

                IsRadioButtonsActive = true;
            }
        }

        [RelayCommand]
        async Task OpenTimesheetDetails(TimesheetItem param)
        {
            // Navigation goes through the app dispatcher and is skipped when there is no current
            // application.
            if (Application.Current != null)
                await Application.Current.Dispatcher.DispatchAsync(async () =>
                {
                    await Shell.Current.GoToAsync($"{NavigationKeys.TimesheetDetails}?Id={param.BookingId}");
                });
        }

        [RelayCommand]
        async Task FilterTimesheets(TimesheetStatus filter)
        {
            // Checked before the semaphore is taken: choosing P twice loads once, while the first
            // call always loads because _currentFilter is null.
            if (_currentFilter.HasValue && filter == _currentFilter) return;

            try
            {
                await _semaphore.WaitAsync();

                IsRadioButtonsActive = false;
                IsBusy = true;

                if (_cts != null)
                {
                    if (_cts.Token.CanBeCanceled) await _cts.CancelAsync();
                }

                _cts = new CancellationTokenSource();

                // Cleared first, so items of the old status are not shown while the new ones load.
                Timesheets = [];

                // Stored before the fetch, so a later refresh or query reload uses this status
                // even if the fetch throws.
                _currentFilter = filter;
                PresentationType = filter;
                await UpdatedTimesheets(filter, _cts.Token);
            }
            catch (Exception ex)
            {
                AppCenterCrashes.TrackError(ex);
            }
            finally
            {
                IsBusy = false;

                _semaphore.Release();

                await Task.Delay(100);

                IsRadioButtonsActive = true;
            }
        }

        private async Task UpdatedTimesheets(
            TimesheetStatus filter, CancellationToken cancellationToken)
        {
            var timesheetsData = await RunDataCall(async () =>
            {
                return await DataService.GetTimesheetsByFilter(filter, cancellationToken);
            }, true);

            // A null result sets the count to 0.
            NewNotificationsCount = timesheetsData?.NewNotificationsCount ?? 0;

            // If Timesheets is null, Count() is never reached and the comparison is false, so the
            // list ends up empty.
            if (timesheetsData != null && timesheetsData.Timesheets?.Count() > 0)
            {
                // A new list instance is assigned, so the property setter sees a change and
                // notifies.
                Timesheets = [.. timesheetsData.Timesheets];
            }
            else
            {
                Timesheets = [];
            }
        }
        /// <summary>
        /// Only an "updateRequired" entry holding true triggers a reload. It waits for the
        /// semaphore, so a filter switch or pull cannot be overwritten by it, and cannot be cancelled.
        /// </summary>
        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query != null && query.Any())
            {
                if (query.TryGetValue("updateRequired", out var param) && param is true)
                {
                    await _semaphore.WaitAsync();
                    try
                    {
                        // Before any filter is chosen, the request is dropped.
                        if (_currentFilter != null)
                        {
                            await UpdatedTimesheets(_currentFilter.Value, CancellationToken.None);
                        }
                    }
                    finally
                    {
                        _semaphore.Release();
                    }
                }
            }
        }
    }
}
