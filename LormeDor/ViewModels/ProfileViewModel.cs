using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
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
        switch (item?.Type)
        {
            case MenuItemType.Profile:
                await NavigateTo("/profileDetailsPage");
                break;
            case MenuItemType.PaymentMethods:
                await NavigateTo("/bankDetailsPage");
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
    private Task OpenSettings() => NavigateTo("/settingsPage");

    private async Task LogOut()
    {
        IsBusy = true;
        await AuthenticationService.SignOutAsync();
        SecureStorage.Default.Remove("loginToken");
        DataService.ClearData();
        IsBusy = false;
        await NavigateTo("///authPage");
    }

    private async Task DeleteAccount()
    {
        var confirmed = await Shell.Current.DisplayAlert("Delete Account",
            "Are you sure you want to delete your account? This cannot be undone.", "Delete", "Cancel");
        if (!confirmed) return;

        IsBusy = true;
        var result = await RunDataCall(() => ApiService.DeleteAccount(Profile?.UserObjectId));
        IsBusy = false;

        if (result?.IsSuccessful == true)
            await LogOut();
        else if (result != null)
            await ShowMessage("Error", result.ErrorMessages?.FirstOrDefault() ?? "Sorry, the account could not be deleted.");
    }
}
