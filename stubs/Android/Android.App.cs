// Stands in for Android.App (Mono.Android): activities, the application object, notification channels.
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// Android's Result has Ok, Canceled and FirstUser; this stub's enum has no members.
    /// </summary>
    public enum Result { }

    public enum NotificationImportance { High = 4 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    public class Application : Context
    {
        readonly Dictionary<string, object> systemServices = new() { [NotificationService] = new NotificationManager() };

        public Application(nint handle, Runtime.JniHandleOwnership ownership) { }

        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }

        /// <summary>
        /// Only the notification service exists here, so names Android serves, such as alarm or
        /// connectivity, give null.
        /// </summary>
        public override object GetSystemService(string name) => systemServices.GetValueOrDefault(name);
    }

    public class Activity : Context
    {
        // Runtime permissions of this activity's app that the user granted.
        public HashSet<string> GrantedPermissions { get; } = new();

        public Application Application { get; set; }

        public Intent Intent { get; set; } = new Intent();

        public override Context ApplicationContext => Application ?? (Context)this;

        public override string PackageName => Application?.PackageName ?? base.PackageName;

        public override object GetSystemService(string name) => Application?.GetSystemService(name);

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnNewIntent(Intent intent) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        // What Android does when it launches the activity or delivers a new intent to it.
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
    }

    public class NotificationChannel
    {
        /// <summary>
        /// The name and importance are dropped here, while Android's channel keeps both.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) => Id = id;

        public string Id { get; }
    }

    public class NotificationManager
    {
        readonly Dictionary<string, NotificationChannel> channels = new();

        public void CreateNotificationChannel(NotificationChannel channel) => channels.TryAdd(channel.Id, channel);
    }
}
