// Stands in for MAUI's Android host (Microsoft.Maui.MauiApplication, MauiAppCompatActivity, the Android lifecycle
// hook of Microsoft.Maui.LifecycleEvents, Platform.CurrentActivity) and MSAL's Android AuthenticationContinuationHelper.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(nint handle, JniHandleOwnership ownership) : base(handle, ownership) { }

        public static MauiApplication Current { get; private set; }

        public IServiceProvider Services { get; protected set; }

        public IApplication Application { get; protected set; }

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            IPlatformApplication.Current = this;
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : Activity
    {
        // The host's window maker: makes the MAUI window of the application for this activity (supplied by the screen).
        public static Action<MauiAppCompatActivity, Bundle> CreatePlatformWindow { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Android sets an activity's Application itself; here it falls back to
            // MauiApplication.Current when nothing has set it.
            Application ??= MauiApplication.Current;
            Microsoft.Maui.ApplicationModel.Platform.CurrentActivity = this;
            // MAUI's activity builds its window itself, but this stub leaves that to the
            // CreatePlatformWindow hook; with no hook set, no window is made.
            CreatePlatformWindow?.Invoke(this, savedInstanceState);
            MauiApplication.Current?.Services.GetService<ILifecycleEventService>()?
                .InvokeEvents<AndroidLifecycle.OnCreate>(nameof(AndroidLifecycle.OnCreate), del => del(this, savedInstanceState));
        }
    }
}

namespace Microsoft.Maui.LifecycleEvents
{
    public static class AndroidLifecycle
    {
        public delegate void OnCreate(Activity activity, Bundle savedInstanceState);
    }

    public interface IAndroidLifecycleBuilder : ILifecycleBuilder
    {
    }

    public static class AndroidLifecycleExtensions
    {
        public static ILifecycleBuilder AddAndroid(this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configureDelegate)
        {
            configureDelegate?.Invoke(new AndroidLifecycleBuilder(builder));
            return builder;
        }

        public static IAndroidLifecycleBuilder OnCreate(this IAndroidLifecycleBuilder builder, AndroidLifecycle.OnCreate del)
        {
            builder.AddEvent(nameof(AndroidLifecycle.OnCreate), del);
            return builder;
        }

        sealed class AndroidLifecycleBuilder(ILifecycleBuilder builder) : IAndroidLifecycleBuilder
        {
            public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate =>
                builder.AddEvent(eventName, action);
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class PlatformAndroid
    {
        // The activity in front, kept by the host as activities are created.
        static Activity currentActivity;

        extension(Platform)
        {
            // MAUI keeps this current through Android's activity lifecycle callbacks, while in
            // this stub MauiAppCompatActivity.OnCreate sets it.
            public static Activity CurrentActivity { get => currentActivity; internal set => currentActivity = value; }
        }
    }
}

namespace Microsoft.Identity.Client
{
    public static class AuthenticationContinuationHelper
    {
        // Hands an activity result back to an interactive sign-in waiting for the browser; none waits on this phone.
        public static void SetAuthenticationContinuationEventArgs(int requestCode, Result resultCode, Intent data)
        {
        }
    }
}
