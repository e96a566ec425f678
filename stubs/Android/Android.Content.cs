// Stands in for Android.Content and Android.Content.PM (Mono.Android): contexts, intents with extras, package flags.
using Android.OS;

namespace Android.Content
{
    public abstract class Context
    {
        public const string NotificationService = "notification";

        string packageName;

        public abstract Context ApplicationContext { get; }

        /// <summary>
        /// PackageName can be set here, unlike Android's Context, where it is read-only.
        /// </summary>
        public virtual string PackageName { get => packageName; set => packageName = value; }

        public abstract object GetSystemService(string name);
    }

    public class Intent
    {
        public string Action { get; set; }

        // Null until an extra is put, as on Android.
        public Bundle Extras { get; private set; }

        public Intent PutExtra(string name, string value)
        {
            (Extras ??= new Bundle()).PutString(name, value);
            return this;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
    }

    public enum ScreenOrientation { Portrait = 1 }

    public enum Permission { Denied = -1, Granted = 0 }
}
