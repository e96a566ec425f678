// Stand-in for Plugin.Firebase's cloud messaging: this device's token and the events of received and tapped pushes.
using global::Android.Content;
using Plugin.Firebase.CloudMessaging.EventArgs;

namespace Plugin.Firebase.CloudMessaging
{
    public class FCMNotification(IDictionary<string, string> data)
    {
        public IDictionary<string, string> Data { get; } = data;
    }

    public interface IFirebaseCloudMessaging
    {
        event EventHandler<FCMNotificationReceivedEventArgs> NotificationReceived;
        event EventHandler<FCMNotificationTappedEventArgs> NotificationTapped;

        Task CheckIfValidAsync();

        Task<string> GetTokenAsync();
    }

    public static class CrossFirebaseCloudMessaging
    {
        public static IFirebaseCloudMessaging Current => FirebaseCloudMessagingImplementation.Instance;
    }

    public class FirebaseCloudMessagingImplementation : IFirebaseCloudMessaging
    {
        internal static readonly FirebaseCloudMessagingImplementation Instance = new();

        // This device's registration token, made once for the process.
        readonly string token = Guid.NewGuid().ToString("N");

        public static string ChannelId { get; set; }

        public event EventHandler<FCMNotificationReceivedEventArgs> NotificationReceived;
        public event EventHandler<FCMNotificationTappedEventArgs> NotificationTapped;

        public Task CheckIfValidAsync() => Task.CompletedTask;

        public Task<string> GetTokenAsync() => Task.FromResult(token);

        // A push the device receives while the app runs.
        public static void OnNotificationReceived(FCMNotification notification)
            => Instance.NotificationReceived?.Invoke(Instance, new FCMNotificationReceivedEventArgs(notification));

        // An intent from a tapped push carries the push's data in its extras; other intents carry none.
        public static void OnNewIntent(Intent intent)
        {
            var extras = intent?.Extras;
            if (extras == null || extras.KeySet().Count == 0)
                return;
            var notification = new FCMNotification(extras.KeySet().ToDictionary(key => key, extras.GetString));
            Instance.NotificationTapped?.Invoke(Instance, new FCMNotificationTappedEventArgs(notification));
        }
    }
}

namespace Plugin.Firebase.CloudMessaging.EventArgs
{
    public class FCMNotificationReceivedEventArgs(FCMNotification notification) : System.EventArgs
    {
        public FCMNotification Notification { get; } = notification;
    }

    public class FCMNotificationTappedEventArgs(FCMNotification notification) : System.EventArgs
    {
        public FCMNotification Notification { get; } = notification;
    }
}
