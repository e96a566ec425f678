// Stands in for Android.App (Mono.Android): activities, the application object, notification channels.
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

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

        public Application() { }

        public Application(nint handle, Runtime.JniHandleOwnership ownership) { }

        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }

        public override object GetSystemService(string name) => systemServices.GetValueOrDefault(name);
    }

    public class Activity : Context
    {
        // Runtime permissions of this activity's app: what the user granted and what the user refused.
        public HashSet<string> GrantedPermissions { get; } = new();
        public HashSet<string> RefusedPermissions { get; } = new();

        // The phone's user answering a permission request; default: grant.
        public Func<string, bool> UserAllows { get; set; } = _ => true;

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
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
    }

    public class NotificationManager
    {
        readonly Dictionary<string, NotificationChannel> channels = new();

        public IList<NotificationChannel> NotificationChannels => channels.Values.ToList();

        public void CreateNotificationChannel(NotificationChannel channel) => channels.TryAdd(channel.Id, channel);

        public NotificationChannel GetNotificationChannel(string channelId) => channels.GetValueOrDefault(channelId);
    }
}
