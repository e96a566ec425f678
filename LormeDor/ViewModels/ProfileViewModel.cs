/*
 * Drives the profile menu. A fixed list of four entries opens profile or bank details, signs out,
 * or deletes the account after confirmation. Signing out ends the auth session, removes the stored
 * token, clears local data and returns to sign-in. Account deletion reuses that path once the
 * server confirms it.
 */
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Common;
using LormeDor.Services;

namespace LormeDor.ViewModels;

public partial class ProfileViewModel(
    IAuthService authService,
    IPreferenceService localSettingsService,
    IApiService apiService,
    IDataService dataService,
    IPushNotificationsService notificationsService,
    IPermissionsService permissionsService)
    : BaseViewModel(localSettingsService, apiService, dataService, notificationsService, permissionsService)
{
    public IAuthService AuthenticationService { get; set; } = authService;

    public List<ListMenuItem> MenuItems { get; } =
    [
        new() { Text = "Profile Details", Type = MenuItemType.Profile },
        new() { Text = "Bank Details", Type = MenuItemType.PaymentMethods },
        new() { Text = "Log Out", Type = MenuItemType.LogOut },
        new() { Text = "Delete Account", Type = MenuItemType.DeleteAccount },
    ];

    [RelayCommand]
    private async Task OpenMenuItem(ListMenuItem item)
    {
        // A null item or an unlisted type does nothing.
        switch (item?.Type)
        {
            case MenuItemType.Profile:
                await NavigateTo(NavigationKeys.ProfileDetails);
                break;
            case MenuItemType.PaymentMethods:
                await NavigateTo(NavigationKeys.BankDetails);
                break;
            case MenuItemType.LogOut:
                await LogOut();
                break;
            case MenuItemType.DeleteAccount:
                await DeleteAccount();
                break;
        }
    }

    [RelayCommand]
    private Task OpenSettings() => NavigateTo(NavigationKeys.Settings);

    private async Task LogOut()
    {
        IsBusy = true;
        // The token is removed before navigating, so any IsUserLoggedIn check after sign-in
        // navigation already sees a signed-out user.
        await AuthenticationService.SignOutAsync();
        SecureStorage.Default.Remove(Keys.Token);
        DataService.ClearData();
        IsBusy = false;
        await NavigateTo(NavigationKeys.Authorization);
    }

    private async Task DeleteAccount()
    {
        // DisplayAlert returns true only for the Delete button.
        var confirmed = await Shell.Current.DisplayAlert("Delete Account",
            "Are you sure you want to delete your account? This cannot be undone.", "Delete", "Cancel");
        if (!confirmed) return;

        IsBusy = true;
        var result = await RunDataCall(() => ApiService.DeleteAccount(Profile?.UserObjectId));
        IsBusy = false;

        // A null result means RunDataCall already reported the failure, so only an unsuccessful
        // answer shows its own message.
        if (result?.IsSuccessful == true)
            await LogOut();
        else if (result != null)
            await ShowMessage("Error", result.ErrorMessages?.FirstOrDefault() ?? "Sorry, the account could not be deleted.");
    }
}
