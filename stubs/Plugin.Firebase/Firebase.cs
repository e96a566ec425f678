// Stand-in for Plugin.Firebase (and the Firebase Android SDK's FirebaseApp): set-up, auth and crashlytics.
using global::Android.App;
using global::Android.Content;
using Plugin.Firebase.Bundled.Shared;

namespace Firebase
{
    public sealed class FirebaseApp
    {
        static FirebaseApp instance;

        // The first call makes the app; later calls give the same one.
        public static FirebaseApp InitializeApp(Context context) => instance ??= new FirebaseApp();
    }
}

namespace Plugin.Firebase.Bundled.Shared
{
    public record CrossFirebaseSettings(
        bool IsAnalyticsEnabled,
        bool IsAuthEnabled,
        bool IsCloudMessagingEnabled,
        bool IsCrashlyticsEnabled,
        bool IsDynamicLinksEnabled,
        bool IsFirestoreEnabled,
        bool IsFunctionsEnabled,
        bool IsRemoteConfigEnabled,
        bool IsStorageEnabled);
}

namespace Plugin.Firebase.Bundled.Platforms.Android
{
    public static class CrossFirebase
    {
        public static void Initialize(Activity activity, CrossFirebaseSettings settings) =>
            global::Firebase.FirebaseApp.InitializeApp(activity);
    }
}

namespace Plugin.Firebase.Auth
{
    public interface IFirebaseAuth
    {
    }

    public static class CrossFirebaseAuth
    {
        public static IFirebaseAuth Current { get; } = new FirebaseAuthImplementation();

        sealed class FirebaseAuthImplementation : IFirebaseAuth
        {
        }
    }
}

namespace Plugin.Firebase.Crashlytics
{
    public interface IFirebaseCrashlytics
    {
        void SetCrashlyticsCollectionEnabled(bool enabled);
    }

    public static class CrossFirebaseCrashlytics
    {
        public static IFirebaseCrashlytics Current { get; } = new FirebaseCrashlyticsImplementation();

        sealed class FirebaseCrashlyticsImplementation : IFirebaseCrashlytics
        {
            // No crash report leaves this phone, so there is no collection to switch.
            public void SetCrashlyticsCollectionEnabled(bool enabled) { }
        }
    }
}
