/*
 * Android launcher activity, fixed to portrait, which handles the listed configuration changes
 * itself instead of being recreated. It forwards activity results to MSAL so an interactive
 * sign-in can continue. On creation it initialises Firebase and passes the launch intent to the
 * Firebase messaging plugin, and it passes later intents there too. On Android 8 and later it
 * creates a high-importance notification channel and tells the plugin to post to it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.Content;
using Firebase;
using Microsoft.Identity.Client;
using Plugin.Firebase.CloudMessaging;
using Plugin.Firebase.CloudMessaging.EventArgs;
using static Android.Graphics.ImageDecoder;

namespace LormeDor
{
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class MainActivity : MauiAppCompatActivity
    {
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // MSAL reads the result here; without it, a token request waiting on an interactive
            // sign-in would not resume.
            AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            FirebaseApp.InitializeApp(ApplicationContext);

            // The launch intent can come from a tapped notification when the app was not running.
            HandleIntent(Intent);


            CreateNotificationChannelIfNeeded();

        }

        /// <summary>
        /// Handles intents delivered to the already existing activity, such as a notification
        /// tapped while the app is open.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            HandleIntent(intent);
        }

        static void HandleIntent(Intent intent)
        {
            FirebaseCloudMessagingImplementation.OnNewIntent(intent);
        }
        void CreateNotificationChannelIfNeeded()
        {
            // Notification channels exist only from API 26 (Android 8.0); earlier versions post
            // without one.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                CreateNotificationChannel();
            }
        }
        void CreateNotificationChannel()
        {
            // The id is scoped by package name, for example com.example.app.general.
            var channelId = $"{PackageName}.general";
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            var channel = new NotificationChannel(channelId,
                                                  "General",
                                                  NotificationImportance.High);
            // Creating a channel whose id already exists does not add a second one, so running
            // this on every launch is harmless.
            notificationManager.CreateNotificationChannel(channel);
            FirebaseCloudMessagingImplementation.ChannelId = channelId;
        }

    }
}
