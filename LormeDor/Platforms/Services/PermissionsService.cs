/*
 * Checks and asks for Android runtime permissions for storage, camera and notifications through
 * the current activity. CheckPermissions runs the three checks one after another, and each is
 * awaited, so only one rationale alert is open at a time. Each check returns true only when the
 * permission is already granted. Otherwise it may show an alert offering the settings screen, then
 * sends a request and returns false, because the user's answer comes back later through the
 * activity and not through this call.
 */
using Android;
using Android.Content;
using Android.Content.PM;

using LormeDor.Services;
using AndroidX.Core.App;

using Microsoft.Maui.ApplicationModel;
using AndroidX.Core.Content;
using Microsoft.Maui.Controls;
using Permission = Android.Content.PM.Permission;
using Microsoft.Maui.Devices;

namespace LormeDor.Platforms.Services
{
    public class PermissionsService : IPermissionsService
    {
        public PermissionsService()
        {
        }

        /// <summary>
        /// The three results are discarded, so callers who need an outcome must call the single
        /// checks.
        /// </summary>
        public async Task CheckPermissions()
        {
            await CheckStoragePermissions();
            await CheckCameraPermissions();
            await CheckNotificationsPermissions();
        }

        public async Task<bool> CheckStoragePermissions()
        {
            // Without a foreground activity nothing can be checked or requested, so false is
            // returned without asking.
            var activity = Platform.CurrentActivity;

            if (activity == null)
                return false;

            // Only read access decides the true result, while both requests below ask for read and
            // write together.
            if (ContextCompat.CheckSelfPermission(activity, Manifest.Permission.ReadExternalStorage) == Permission.Granted)
                return true;
 
            // The alert needs two things: Android must report that an explanation is due, which
            // usually follows an earlier denial, and there must be a main page to host the alert.
            // If either is missing, the code skips to a plain request.
            if (ActivityCompat.ShouldShowRequestPermissionRationale(activity, Manifest.Permission.ReadExternalStorage) && Microsoft.Maui.Controls.Application.Current != null && Application.Current.MainPage != null)
            {
                //Show an explanation to the user *asynchronously*
                var answer = await Application.Current.MainPage.DisplayAlert("Permissions not granted", "Please grant access to external storage", "Go to Settings", "Cancel");

                // Choosing "Go to Settings" opens the app's settings screen, and the request below
                // is still sent in both cases.
                if (answer == true)
                    AppInfo.Current.ShowSettingsUI();

                //Finally request permissions with the list of permissions and Id
                ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage }, 1);

                // Here false means "asked, answer pending", not "denied"; once the user grants
                // access, a later call returns true.
                return false;
            }

            // Not granted and no explanation due, as on the first launch: the permission is asked
            // for, and its answer arrives later, as above.
            ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage }, 1);
            return false;
        }

        public async Task<bool> CheckCameraPermissions()
        {
            var activity = Platform.CurrentActivity;

            if (activity == null)
                return false;

            if (ContextCompat.CheckSelfPermission(activity, Manifest.Permission.Camera) == Permission.Granted)
                return true;

            if (ActivityCompat.ShouldShowRequestPermissionRationale(activity, Manifest.Permission.Camera) && Microsoft.Maui.Controls.Application.Current != null && Application.Current.MainPage != null)
            {
                //Show an explanation to the user *asynchronously*
                var answer = await Application.Current.MainPage.DisplayAlert("Permissions not granted", "Please grant access to camera", "Go to Settings", "Cancel");

                if (answer == true)
                    AppInfo.Current.ShowSettingsUI();

                //Finally request permissions with the list of permissions and Id
                ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.Camera }, 1);

                return false;
            }

            // All three checks use request code 1, so a result handler cannot tell them apart by
            // code alone.
            ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.Camera }, 1);
            return false;
        }

        public async Task<bool> CheckNotificationsPermissions()
        {
            var activity = Platform.CurrentActivity;

            if (activity == null)
                return false;

            if (ContextCompat.CheckSelfPermission(activity, Manifest.Permission.PostNotifications) == Permission.Granted)
                return true;

            if (ActivityCompat.ShouldShowRequestPermissionRationale(activity, Manifest.Permission.PostNotifications) && Microsoft.Maui.Controls.Application.Current != null && Application.Current.MainPage != null)
            {
                //Show an explanation to the user *asynchronously*
                var answer = await Application.Current.MainPage.DisplayAlert("Permissions not granted", "Please allow notifications", "Go to Settings", "Cancel");

                if (answer == true)
                    AppInfo.Current.ShowSettingsUI();

                //Finally request permissions with the list of permissions and Id
                ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.PostNotifications }, 1);

                return false;
            }

            ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.PostNotifications }, 1);
            return false;
        }
    }
}
