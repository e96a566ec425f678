/*
 * Loads the user's bookings for a chosen BookingStatus through DataService and exposes them as a
 * flat list, plus grouped sections when the status is U. FilterShifts, Refresh and
 * ApplyQueryAttributes each wait on one single-slot semaphore, so only one of them reloads Shifts
 * and GroupedShifts at a time. Filter and pull-to-refresh cancel the previous
 * CancellationTokenSource and create a new one before loading. _currentFilter holds the last
 * selected status, and Refresh and query-driven updates reload only once it is set.
 * IsRadioButtonsActive is false while a filter or pull runs and turns true again about 100 ms
 * after it ends.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Common;
using LormeDor.Services;
using LormeDor.Tools;
using Microsoft.AppCenter.Crashes;

namespace LormeDor.ViewModels;

public partial class ShiftsViewModel : BaseViewModel, IQueryAttributable
{
    /// <summary>
    /// Replaced with a new list on each load rather than changed in place, so the generated
    /// property raises a change notification.
    /// </summary>
    [ObservableProperty] private List<BookingItem> shifts;

    /// <summary>
    /// Filled only for BookingStatus.U; for other statuses FilterShifts empties it and
    /// UpdatedShifts leaves it empty.
    /// </summary>
    [ObservableProperty] private List<GroupedList<BookingItem>> groupedShifts;

    [ObservableProperty] private BookingStatus presentationType;

    /// <summary>
    /// Null until the first FilterShifts; after that it holds the status last loaded by a filter.
    /// </summary>
    private BookingStatus? _currentFilter;

    [ObservableProperty] private bool isRadioButtonsActive;
    /// <summary>
    /// Token for the load in flight, cancelled and replaced before each filter or pull load.
    /// </summary>
    private CancellationTokenSource? _cts;
    private bool _refreshRunning;
    /// <summary>
    /// Initial count 1, so it works as an async mutex across awaits.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1);

    public ShiftsViewModel(IPreferenceService localSettingsService,
        IApiService apiService,
        IDataService dataService,
        IPushNotificationsService notificationsService,
        IPermissionsService permissionsService) : base(localSettingsService, apiService, dataService,
        notificationsService, permissionsService)
    {
        Shifts = new();
        GroupedShifts = new();
        IsRadioButtonsActive = true;
        PresentationType = BookingStatus.U;
    }

    public override async Task OnInitializeViewModel(bool forceUpdate = false)
    {
        OnPropertyChanged(nameof(NewNotificationsCount));
        await base.OnInitializeViewModel(forceUpdate);

        if (!IsDataLoaded | forceUpdate)
        {
            PresentationType = BookingStatus.U;
            // Cleared so FilterShifts loads even when Accepted is already the current filter.
            _currentFilter = null;
            await FilterShifts(PresentationType);
            IsDataLoaded = true;
        }
    }


    [RelayCommand]
    private async Task Refresh()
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
            IsRefreshing = false;
            
            // Syncs before reloading so the list reflects the synced data.
            await RunDataCall(DataService.SyncShifts);
            
            if (_cts is { Token.CanBeCanceled: true })
                await _cts.CancelAsync();
            _cts = new CancellationTokenSource();

            if (_currentFilter != null)
                await UpdatedShifts(_currentFilter.Value, _cts.Token);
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
    private async Task OpenShiftDetails(BookingItem param)
    {
        // Navigates on the UI dispatcher; a booking with BookingId 42 gives the route
        // ShiftDetails?Id=42.
        if (Application.Current != null)
            await Application.Current.Dispatcher.DispatchAsync(async () =>
                await Shell.Current.GoToAsync($"{NavigationKeys.ShiftDetails}?Id={param.BookingId}"));
    }

    [RelayCommand]
    private async Task FilterShifts(BookingStatus filter)
    {
        // Choosing the status already shown does nothing; for example U followed by U returns
        // without reloading.
        if (_currentFilter.HasValue && filter == _currentFilter.GetValueOrDefault())
            return;

        try
        {
            await _semaphore.WaitAsync();
            IsRadioButtonsActive = false;
            IsBusy = true;

            if (_cts is { Token.CanBeCanceled: true })
                await _cts.CancelAsync();

            _cts = new CancellationTokenSource();
            // Cleared before the load so items of the previous status are not shown while the new
            // ones load.
            Shifts = new();
            GroupedShifts = new();
            _currentFilter = filter;
            PresentationType = filter;
            await UpdatedShifts(filter, _cts.Token);
        }
        catch (Exception ex)
        {
            Crashes.TrackError(ex);
        }
        finally
        {
            IsBusy = false;
            _semaphore.Release();
            await Task.Delay(100);
            IsRadioButtonsActive = true;
        }
    }

    private async Task UpdatedShifts(BookingStatus filter, CancellationToken cancellationToken)
    {
        var bookings = await RunDataCall(async () => await DataService.GetBookingsByFilter(filter, cancellationToken), true);

        // A null result counts as zero new notifications.
        NewNotificationsCount = bookings?.NewNotificationsCount ?? 0;

        // A null result or an empty booking list empties both collections and skips grouping.
        if (bookings?.Bookings?.Count() > 0)
        {
            Shifts = new(bookings.Bookings);
        }
        else
        {
            Shifts = new List<BookingItem>();
            GroupedShifts = new();
            return;
        }

        // With three bookings, "My next shift" holds the first and "Upcoming accepted shifts" the
        // other two; with one booking only the first section is created.
        if (filter == BookingStatus.U && bookings?.Bookings?.Count() > 0)
        {
            var groupedList = new List<GroupedList<BookingItem>>
            {
                new("My next shift", new List<BookingItem>
                    { bookings.Bookings.FirstOrDefault() })
            };
            if (bookings.Bookings.Count() > 1)
            {
                var nextBookings = bookings.Bookings.Skip(1);
                groupedList.Add(new GroupedList<BookingItem>("Upcoming accepted shifts",
                    nextBookings));
            }

            GroupedShifts = groupedList;
        }
    }

    /// <summary>
    /// The interface method returns void, so this is async void. It reloads only when
    /// updateRequired is true and a filter has already been chosen, under the semaphore that the
    /// filter and the pull take, so it cannot overwrite a newer list.
    /// </summary>
    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query != null && query.Any())
            if (query.TryGetValue("updateRequired", out var updateRequired) && updateRequired is true)
            {
                await _semaphore.WaitAsync();
                try
                {
                    if (_currentFilter != null)
                        await UpdatedShifts(_currentFilter.Value, CancellationToken.None);
                }
                finally
                {
                    _semaphore.Release();
                }
            }
    }
}
