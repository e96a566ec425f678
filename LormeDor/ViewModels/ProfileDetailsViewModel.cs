/*
 * Saves the worker's editable profile fields and profile photo to the server, then resyncs the
 * cached profile so other screens read the change. Both actions show the server's first error
 * message when the server answers unsuccessfully; failures caught inside RunDataCall were already
 * reported there.
 */
using CommunityToolkit.Mvvm.Input;
using IxdeDor.Core.Models;
using LormeDor.Services;

namespace LormeDor.ViewModels;

public partial class ProfileDetailsViewModel(
    IPreferenceService localSettingsService,
    IApiService apiService,
    IDataService dataService,
    IPushNotificationsService notificationsService,
    IPermissionsService permissionsService)
    : BaseViewModel(localSettingsService, apiService, dataService, notificationsService, permissionsService)
{
    [RelayCommand]
    private async Task SaveChanges()
    {
        // There is nothing to save until the profile has loaded.
        var details = Profile?.CandidateDetails;
        if (details == null) return;

        IsBusy = true;
        // Only these five CandidateDetails fields are sent.
        var result = await RunDataCall(() => ApiService.UpdateProfileData(new UpdateProfileParams
        {
            SocialNetworkProfileUrl = details.SocialNetworkProfileUrl,
            CandidateProfileSummary = details.CandidateProfileSummary,
            EmergencyContactName = details.EmergencyContactName,
            EmergencyContactRelationship = details.EmergencyContactRelationship,
            EmergencyContactPhone = details.EmergencyContactPhone
        }));

        if (result?.IsSuccessful == true)
        {
            // The server's copy replaces the local profile when the answer includes one.
            if (result.Profile != null) Profile = result.Profile;
            await RunDataCall(DataService.SyncProfileData);
        }
        IsBusy = false;

        // This matches only an actual unsuccessful answer; a null result was already reported by
        // RunDataCall.
        if (result is { IsSuccessful: false })
            await ShowMessage("Error", result.ErrorMessages?.FirstOrDefault() ?? "Sorry, the profile was not updated.");
    }

    [RelayCommand]
    private async Task UpdatePhoto()
    {
        // Stops silently when storage permission is not granted.
        if (Profile == null || !await PermissionsService.CheckStoragePermissions()) return;

        var photo = await MediaPicker.Default.PickPhotoAsync();
        // Null when the user cancels the picker.
        if (photo == null) return;

        IsBusy = true;
        var result = await RunDataCall(() => ApiService.UploadFile(photo.FullPath));

        // The new picture is applied only when the server returns an absolute URL; otherwise
        // Profile keeps its old picture and no message is shown.
        if (result?.IsSuccessful == true && Uri.TryCreate(result.ProfilePictureUrl, UriKind.Absolute, out var url))
        {
            Profile.ProfilePictureUrl = url;
            await RunDataCall(DataService.SyncProfileData);
        }
        IsBusy = false;

        if (result is { IsSuccessful: false })
            await ShowMessage("Error", result.ErrorMessages?.FirstOrDefault() ?? "Sorry, the photo was not uploaded.");
    }
}
