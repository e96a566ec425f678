/*
 * Shows one booking, chosen by the Id navigation parameter, and runs accept, reject and cancel on
 * it. Accept and cancel open a bottom sheet backed by its own view model. The sheet raises
 * Accepted or Canceled, and the handlers wired in the constructor send the matching API call
 * through CompleteAction. A successful action resyncs the cached shifts and navigates back with
 * updateRequired set. Opening the page for the shift named by a tapped push also clears that push
 * and marks its notification as read.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Common;
using LormeDor.Services;
using LormeDor.Views.Popups.Sheets;

namespace LormeDor.ViewModels;

[QueryProperty(nameof(Id), nameof(Id))]
[QueryProperty(nameof(OpenedFromNotification), nameof(OpenedFromNotification))]
public partial class ShiftDetailsViewModel : BaseViewModel
{
    private readonly AcceptShiftConfirmationViewModel _acceptViewModel;
    private readonly PartialShiftCancellationViewModel _cancelViewModel;

    [ObservableProperty]
    private BookingItem _shift;

    /// <summary>
    /// Set by Shell from the query parameter named Id; it stays 0 if none is passed.
    /// </summary>
    public int Id { get; set; }

    public bool OpenedFromNotification { get; set; }

    public ShiftDetailsViewModel(
        IPreferenceService localSettingsService,
        IApiService apiService,
        IDataService dataService,
        IPushNotificationsService notificationsService,
        IPermissionsService permissionsService,
        AcceptShiftConfirmationViewModel acceptViewModel,
        PartialShiftCancellationViewModel cancelViewModel)
        : base(localSettingsService, apiService, dataService, notificationsService, permissionsService)
    {
        _acceptViewModel = acceptViewModel;
        _cancelViewModel = cancelViewModel;

        // The sheets' view models keep the booking they were opened with, even if this page
        // reloads Shift meanwhile.
        _acceptViewModel.Accepted += async (_, _) =>
            await CompleteAction(() => ApiService.AcceptShift(_acceptViewModel.Shift.BookingId));

        // For a partial cancel, only the work dates ticked in the sheet are sent. With dates whose
        // RecordIds are 11 (ticked) and 12 (not ticked), the list sent is [11]; with no WorkDates,
        // an empty list is sent.
        _cancelViewModel.Canceled += async (_, args) =>
        {
            var booking = _cancelViewModel.Shift;
            await CompleteAction(() => args.PartialCancellation
                ? ApiService.CancelShiftDates(
                    booking.WorkDates?.Where(x => x.IsSelected).Select(x => x.RecordId).ToList() ?? [],
                    booking.BookingId, args.CancelledReason)
                : ApiService.CancelShift(booking.BookingId, args.CancelledReason));
        };
    }

    public override async Task OnInitializeViewModel(bool forceUpdate = false)
    {
        IsBusy = true;
        await base.OnInitializeViewModel(forceUpdate);

        // A tapped push leaves its shift id behind (MauiProgram), which Home reopens until this
        // page has shown that shift.
        var pushShiftId = Preferences.Get(Keys.ShiftPushNotification, default(int));
        // 0 means no push is pending. A push for a different shift is left in place for Home to
        // reopen.
        if (pushShiftId != default && pushShiftId == Id)
            await ClearPushNotification();

        // A missing booking shows the "No data" message and keeps any Shift that was loaded
        // before.
        var shift = await RunDataCall(() => DataService.GetBookingItem(Id));
        if (shift != null) Shift = shift;
        IsBusy = false;
    }

    private async Task ClearPushNotification()
    {
        // Removed first, so Home stops reopening this shift even if marking as read fails.
        Preferences.Remove(Keys.ShiftPushNotification);

        long notificationId = Preferences.Get(Keys.PushNotification, default(long));
        if (notificationId == default) return;

        // Removed before the call, so a failed mark-as-read is not retried later.
        Preferences.Remove(Keys.PushNotification);
        var result = await RunDataCall(() => ApiService.MarkAllAsRead(notificationId), false);
        if (result?.IsSuccessful == true) SetNewNotificationsCount(result.UnreadPushNotificationsCount);
    }

    [RelayCommand]
    private async Task Accept()
    {
        if (Shift == null) return;

        // The sheet's view model must hold the shift and be initialized before the sheet is built
        // on it.
        _acceptViewModel.Shift = Shift;
        await _acceptViewModel.OnInitializeViewModel();
        _acceptViewModel.Sheet = new AcceptShiftSheet(_acceptViewModel);
        await _acceptViewModel.Sheet.ShowAsync();
    }

    [RelayCommand]
    private async Task Reject()
    {
        if (Shift == null) return;

        // Captured so the id sent stays the same if Shift is reloaded while the call runs.
        var bookingId = Shift.BookingId;
        await CompleteAction(() => ApiService.RejectShift(bookingId));
    }

    [RelayCommand]
    private async Task Cancel()
    {
        if (Shift == null) return;

        _cancelViewModel.Shift = Shift;
        _cancelViewModel.Id = Shift.BookingId;
        // The reason and the date ticks are cleared first. The ticks live on this Shift's
        // WorkDates, which the Canceled handler reads back.
        _cancelViewModel.CancelledReason = null;
        foreach (var workDate in Shift.WorkDates ?? [])
            workDate.IsSelected = false;
        await _cancelViewModel.OnInitializeViewModel();
        _cancelViewModel.Sheet = new CancelShiftSheet(_cancelViewModel);
        await _cancelViewModel.Sheet.ShowAsync();
    }

    /// <summary>
    /// After a successful action the cached lists are refreshed and the previous page is told to
    /// reload; a failed answer shows its first error.
    /// </summary>
    private async Task CompleteAction(Func<Task<BaseResponse>> action)
    {
        IsBusy = true;
        var result = await RunDataCall(action);

        // IsBusy is cleared before navigating, so the loading state is off when the previous page
        // shows.
        if (result?.IsSuccessful == true)
        {
            await RunDataCall(DataService.SyncShifts);
            IsBusy = false;
            // The previous page receives updateRequired as a navigation parameter so it can
            // reload.
            await NavigateTo("..", new Dictionary<string, object> { ["updateRequired"] = true });
            return;
        }

        IsBusy = false;
        if (result != null)
            await ShowMessage("Error", result.ErrorMessages?.FirstOrDefault() ?? "Sorry, the shift could not be updated.");
    }
}
