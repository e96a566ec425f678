/*
 * Backs the bank details view and adds no state or commands of its own. It passes the five
 * services to BaseViewModel.
 */
using LormeDor.Services;

namespace LormeDor.ViewModels
{
    public partial class BankDetailsViewModel : BaseViewModel
    {
        public BankDetailsViewModel(IPreferenceService localSettingsService, IApiService apiService, IDataService dataService, IPushNotificationsService notificationsService, IPermissionsService permissionsService) : base(localSettingsService, apiService, dataService, notificationsService, permissionsService)
        {
        }

        public override async Task OnInitializeViewModel(bool forceUpdate = false)
        {
            // Initialization is left entirely to the base class, with the same forceUpdate flag.
            await base.OnInitializeViewModel(forceUpdate);
        }
    }
}
