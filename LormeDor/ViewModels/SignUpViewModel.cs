/*
 * Runs a three-step sign-up: the user verifies with email, date of birth and code, then creates a
 * password, then logs in. SelectedState gates each step's command, so a command does nothing
 * outside its step. A successful Verify stores the VerificationId that Register sends with the
 * password. API errors appear in a MessagePopup dispatched to the UI thread, and IsBusy is set
 * around each call.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Views;
using IxdeDor.Core.Models;
using LormeDor.Common;
using LormeDor.Helpers;
using LormeDor.Services;
using LormeDor.Views.Popups;
using Microsoft.Maui.Dispatching;
using System.ComponentModel.DataAnnotations;

namespace LormeDor.ViewModels;

public partial class SignUpViewModel(
    IPreferenceService localSettingsService,
    IApiService apiService,
    IDataService dataService,
    IPushNotificationsService notificationsService,
    IPermissionsService permissionsService,
    IAuthService authService) : BaseViewModel(localSettingsService, apiService, dataService, notificationsService, permissionsService)
{
    public IAuthService AuthenticationService { get; set; } = authService;

    [ObservableProperty]
    private string email;

    [ObservableProperty]
    private DateTime? dateOfBirth;

	[ObservableProperty]
	private string code = string.Empty;

    /// <summary>
    /// Editing either password field raises a change for IsValid, so controls bound to it update
    /// while the user types.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsValid))]
    private string password;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsValid))]
    private string confirmPassword;

    [ObservableProperty]
    private string verificationId;

    /// <summary>
    /// Each change of step also raises the three Is...State flags, which the view can use to show
    /// the matching panel.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsVerificationState))]    
    [NotifyPropertyChangedFor(nameof(IsCompletedState))]    
    [NotifyPropertyChangedFor(nameof(IsPasswordCreationState))]    
    private SignUpState selectedState;

    public bool IsVerificationState => SelectedState == SignUpState.Verification;
    public bool IsCompletedState => SelectedState == SignUpState.Completed;
    public bool IsPasswordCreationState => SelectedState == SignUpState.PasswordCreation;

    /// <summary>
    /// Both fields must be non-empty and equal; the comparison is case-sensitive, so "abc" and
    /// "ABC" fail.
    /// </summary>
    public bool IsValid => ConfirmPassword.IsNotEmpty() 
		&& Password.IsNotEmpty() 
		&& ConfirmPassword.Equals(Password);

    /// <summary>
    /// DateOfBirth is not required here, and this property raises no change notification; only
    /// Verify reads it.
    /// </summary>
    public bool IsVerificationStepValid => Email.IsNotEmpty() 
        && Code.IsNotEmpty();

	public override async Task OnInitializeViewModel(bool forceUpdate = false)
	{
        await base.OnInitializeViewModel(forceUpdate);
        // Raises a change for SelectedState without assigning it, so bindings re-read the current
        // value.
        OnPropertyChanged(nameof(SelectedState));
		// Clears any date of birth left from an earlier visit to the page.
		DateOfBirth = null;
	}

	[RelayCommand]
	private async Task Verify()
	{
        if (SelectedState != SignUpState.Verification) return;
        if (!IsVerificationStepValid) return;

        IsBusy = true;

		var verificationResult = await RunDataCall(async () => await ApiService.VerifyUser(new VerifyUserParams 
		{ 
			Email = Email, 
			DateOfBirth = DateOfBirth, 
			CandCode = Code 
		}), false);

        // On success the flow moves on to password creation. The VerificationId returned here is
        // what links the later CreatePassword call to this user.
        if (verificationResult.IsSuccessful)
		{
            SelectedState = SignUpState.PasswordCreation;
			VerificationId = verificationResult.VerificationId;
		}
		else if (Application.Current != null)
		{
			await Application.Current.Dispatcher.DispatchAsync(async () =>
			{
				// Only the first error message is shown; if the list is empty, FirstOrDefault
				// passes null as the message.
				await Shell.Current.CurrentPage.ShowPopupAsync(new MessagePopup("Verification Error", verificationResult.ErrorMessages.FirstOrDefault()));
			});
		}
		IsBusy = false;
	}

	[RelayCommand]
	private async Task Register()
	{
        if (SelectedState != SignUpState.PasswordCreation) return;
        if (!IsValid) return;

        IsBusy = true;

		var registerResult = await RunDataCall(async () => await ApiService.CreatePassword(new CreatePasswordParams
		{ 
			Password = Password, 
			ConfirmPassword = ConfirmPassword, 
			VerificationId = VerificationId 
		}), false);

        if (registerResult.IsSuccessful)
        {
            SelectedState = SignUpState.Completed;
        }
		else
		{
			// Shows the first server message if there is one; otherwise shows a generic support
			// message.
			if (registerResult.ErrorMessages.Any())
			{
				if (Application.Current != null)
				{
					await Application.Current.Dispatcher.DispatchAsync(async () =>
					{
						await Shell.Current.CurrentPage.ShowPopupAsync(new MessagePopup("Registration Error", registerResult.ErrorMessages.FirstOrDefault()));
					});
				}
			}
			else if (Application.Current != null)
			{
				await Application.Current.Dispatcher.DispatchAsync(async () =>
				{
					await Shell.Current.CurrentPage.ShowPopupAsync(new MessagePopup("Registration Error", "Please contact our support team"));
				});
			}
		}
		IsBusy = false;
    }

    [RelayCommand]
    private async Task Login()
    {
        if (SelectedState != SignUpState.Completed) return;

        IsBusy = true;

        // Clears locally held data before signing in, so nothing from a previous session remains.
        DataService.ClearData();

        // Init is awaited before LoginAsync, so the auth service is set up before the login
        // request.
        await AuthenticationService.Init();
        var result = await AuthenticationService.LoginAsync(CancellationToken.None);

        var loginToken = result?.AccessToken;
        // If the result or its token is null, the user stays on this page and sees no message.
        if (loginToken != null)
        {
            // The token is stored under Keys.Token before navigating to the preload route.
            await SecureStorage.Default.SetAsync(Keys.Token, loginToken);
            if (Application.Current != null)
            {
                await Application.Current.Dispatcher.DispatchAsync(async () =>
                {
                    await Shell.Current.GoToAsync(NavigationKeys.PreLoad);
                });
            }
        }
        IsBusy = false;
    }

}
