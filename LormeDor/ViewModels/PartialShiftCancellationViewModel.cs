/*
 * Drives a sheet for cancelling a booked shift in full or only for some dates. Initialization
 * derives the partial flag from the shift's cancel permissions, cancelling is enabled only once a
 * reason is entered, and confirming closes the sheet before raising Canceled with the flag and
 * reason.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Services;
using LormeDor.Views.Popups.Sheets;

namespace LormeDor.ViewModels;

public partial class PartialShiftCancellationViewModel(
    IPreferenceService localSettingsService,
    IApiService apiService,
    IDataService dataService,
    IPushNotificationsService notificationsService,
    IPermissionsService permissionsService)
    : BaseViewModel(localSettingsService,
                    apiService,
                    dataService,
                    notificationsService,
                    permissionsService)
{
    public CancelShiftSheet Sheet = null!;

    [ObservableProperty]
    private bool _partialCancellation;

    [ObservableProperty]
    private BookingItem _shift = null!;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CancelEnabled))]
    private string _cancelledReason = null!;

    public bool IsInitialized { get; private set; }

    public int Id { get; set; }

    public event EventHandler<CanceledArgs>? Canceled;

    /// <summary>
    /// A null or empty reason keeps cancelling disabled, and NotifyPropertyChangedFor refreshes
    /// this whenever the reason changes.
    /// </summary>
    public bool CancelEnabled => !string.IsNullOrEmpty(CancelledReason);

    public override async Task OnInitializeViewModel(bool forceUpdate = false)
    {
        await base.OnInitializeViewModel(forceUpdate);

        if (Shift is not null)
        {
            // Partial only when dates can be cancelled but the whole booking cannot, so true and
            // false give true, while true and true give false.
            PartialCancellation = Shift.CanCancelBookingDates &&
                                  !Shift.CanCancelBooking;
        }

        // Set even when Shift is null.
        IsInitialized = true;
    }

    [RelayCommand]
    private Task Close() => Sheet?.DismissAsync(true);

    [RelayCommand]
    private async Task CancelDates()
    {
        // Awaited first, so Canceled handlers run after the sheet is dismissed.
        await Close();
        Canceled?.Invoke(this, new CanceledArgs
        {
            PartialCancellation = PartialCancellation,
            CancelledReason = CancelledReason,
        });
    }
}
