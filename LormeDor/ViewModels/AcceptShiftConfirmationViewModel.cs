/*
 * Collects three acknowledgements (pay rate, dates, additional stuff) before a shift can be
 * accepted. IsValid is true only when all three flags are set. Each flag's change also raises a
 * change notification for IsValid, so bindings re-read it. Initialization clears the flags and
 * AcceptAll sets them together. Accept raises Accepted and then dismisses the sheet that the
 * caller assigned to Sheet.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Services;
using LormeDor.Views.Popups.Sheets;

namespace LormeDor.ViewModels
{
    public partial class AcceptShiftConfirmationViewModel : BaseViewModel
    {
        public event EventHandler Accepted;

        [ObservableProperty]
        private BookingItem _shift;

        public AcceptShiftSheet Sheet;

        /// <summary>
        /// Each of the three flags carries NotifyPropertyChangedFor(IsValid), so ticking any one
        /// re-evaluates the bound validity.
        /// </summary>
        [ObservableProperty, NotifyPropertyChangedFor(nameof(IsValid))]
        private bool _payRateAccepted;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(IsValid))]
        private bool _datesAccepted;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(IsValid))]
        private bool _additionalStuffAccepted;

        public bool IsValid
        {
            // For example, true, true, false gives false.
            get => PayRateAccepted && DatesAccepted && AdditionalStuffAccepted;
        }

        public AcceptShiftConfirmationViewModel(IPreferenceService localSettingsService, IApiService apiService, IDataService dataService, IPushNotificationsService notificationsService, IPermissionsService permissionsService) : base(localSettingsService, apiService, dataService, notificationsService, permissionsService)
        {
        }

        [RelayCommand]
        private void AcceptAll()
        {
            PayRateAccepted = true;
            DatesAccepted = true;
            AdditionalStuffAccepted = true;
        }

        /// <summary>
        /// Clearing the flags here means each time the sheet is shown, it starts with nothing
        /// acknowledged.
        /// </summary>
        public override async Task OnInitializeViewModel(bool forceUpdate = false)
        {
            IsBusy = true;
            PayRateAccepted = false;
            DatesAccepted = false;
            AdditionalStuffAccepted = false;
            IsBusy = false;
        }

        [RelayCommand]
        private Task Close() => Sheet?.DismissAsync(true);

        [RelayCommand]
        private Task Accept()
        {
            // Listeners are notified before the sheet is dismissed.
            Accepted?.Invoke(this, new EventArgs());
            return Close();
        }
    }
}
