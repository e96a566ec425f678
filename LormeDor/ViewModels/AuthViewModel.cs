/*
 * Backs sign-in and sign-up through two generated commands. Login clears the last-sync date,
 * initialises and runs the auth service, saves any returned access token to secure storage, then
 * navigates to the preload route on the UI dispatcher; SignUp only navigates to the sign-up route.
 */
using CommunityToolkit.Mvvm.Input;
using LormeDor.Common;
using LormeDor.Services;

namespace LormeDor.ViewModels
{
    public partial class AuthViewModel(
        IAuthService authService,
        IPreferenceService localSettingsService,
        IApiService apiService,
        IDataService dataService,
        IPushNotificationsService notificationsService,
        IPermissionsService permissionsService) 
            : BaseViewModel(localSettingsService, apiService, dataService, notificationsService, permissionsService)
    {
        public IAuthService AuthenticationService { get; set; } = authService;

        [RelayCommand]
        private async Task Login()
        {
            // This is cleared before the login attempt, so it stays reset even when login fails or
            // yields no token.
            LocalSettingsService.LastSyncDate = DateTime.MinValue;

            await AuthenticationService.Init();

            var authResult = await AuthenticationService.LoginAsync(CancellationToken.None);

            // A null result or a null token ends the command with nothing stored and no
            // navigation.
            if (authResult?.AccessToken is { } token)
            {
                await SecureStorage.Default.SetAsync(Keys.Token, token);

                // With no current application the token is still saved, but no navigation happens.
                if (Application.Current is not null)
                {
                    await Application.Current.Dispatcher.DispatchAsync(
                        async () => { await Shell.Current.GoToAsync(NavigationKeys.PreLoad, true); });
                }
            }
        }

        [RelayCommand]
        private async Task SignUp()
        {
            if (Application.Current is not null)
            {
                await Application.Current.Dispatcher.DispatchAsync(async () =>
                {
                    //this goes directly to "/signUpPage" without going to LoginPage first. The user will come "back" to LoginPage by default if he doesn't SignUp.
                    await Shell.Current.GoToAsync(NavigationKeys.SignUp);
                });
            }
        }
    }
}
