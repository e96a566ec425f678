// Stands in for the Android phone the app runs on: it installs the device, creates MainApplication, launches the
// MainLauncher activity, delivers pushes and lifecycle events, and lets a user (a test or the console) read the
// text screen and tap, type, switch and pick on it.
using System.Globalization;
using System.Reflection;
using Android.App;
using Application = Microsoft.Maui.Controls.Application;
using Stopwatch = System.Diagnostics.Stopwatch;
using Android.Content;
using Android.Runtime;
using CommunityToolkit.Maui.Storage;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Plugin.Firebase.CloudMessaging;

namespace Phone;

public sealed class PhoneOptions
{
    // Preferences, secure storage and the app's data (the LiteDB file too), kept between runs.
    public string DataDir { get; set; } = "phone-data";

    // Secure storage holds "loginToken" as a sign-in leaves it.
    public bool SignedIn { get; set; }

    public string Token { get; set; } = "sample-token";
}

public sealed class Phone
{
    const string PackageName = "com.lormedor.app";
    static readonly TimeSpan Settled = TimeSpan.FromMilliseconds(400);
    static Phone running;

    readonly PhoneOptions options;
    readonly TextScreen screen = new();
    readonly List<Alert> alerts = new();
    readonly PhoneConnectivity connectivity = new();
    UiThread ui;
    MauiContext context;
    MauiApplication application;
    Activity activity;
    Window window;
    Shell shell;

    Phone(PhoneOptions options) => this.options = options;

    public string DataDir => Path.GetFullPath(options.DataDir);

    // Where the file saver stores files.
    public string DownloadsDir => Path.Combine(DataDir, "Download");

    public string AppDataDir => Path.Combine(DataDir, "files");

    // What the app threw on the UI thread (on a real phone: a crash).
    public List<Exception> Errors { get; } = new();

    public Shell Shell => shell;

    // The page in front: the top modal page, else the Shell's current page.
    public Page CurrentPage => Run(() => shell.CurrentPage);

    public static Phone Start(PhoneOptions options)
    {
        running?.Stop();
        var phone = new Phone(options);
        phone.Launch(null);
        return running = phone;
    }

    public void Stop()
    {
        Shutdown();
        if (running == this)
            running = null;
    }

    // Runs code on the UI thread, as the app's own code runs.
    public T Run<T>(Func<T> func) => ui.Run(func).GetAwaiter().GetResult();

    public void Run(Action action) => ui.Run(action).GetAwaiter().GetResult();

    void Launch(Intent launchIntent)
    {
        foreach (var dir in new[] { DataDir, AppDataDir, DownloadsDir, Path.Combine(DataDir, "cache") })
            Directory.CreateDirectory(dir);
        // Android's LocalApplicationData is the app's files folder.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", AppDataDir);
        var secureStorage = new PhoneSecureStorage(Path.Combine(DataDir, "secure-storage.json"));
        if (options.SignedIn)
            secureStorage.SetAsync("loginToken", options.Token ?? "sample-token");

        HttpCalls.Watch();
        ui = new UiThread(e =>
        {
            Errors.Add(e);
            Console.Error.WriteLine($"phone: the app failed: {e}");
        });
        DispatcherProvider.SetCurrent(ui);
        Essentials.Install(typeof(Preferences), "SetDefault", new PhonePreferences(Path.Combine(DataDir, "preferences.json")));
        Essentials.Install(typeof(SecureStorage), "SetDefault", secureStorage);
        Essentials.Install(typeof(FileSystem), "SetCurrent", new PhoneFileSystem(AppDataDir, Path.Combine(DataDir, "cache")));
        Essentials.Install(typeof(Connectivity), "SetCurrent", connectivity);
        Essentials.Install(typeof(DeviceInfo), "SetCurrent", new PhoneDeviceInfo());
        Essentials.Install(typeof(AppInfo), "SetCurrent", new PhoneAppInfo(PackageName));
        Essentials.Install(typeof(MediaPicker), "SetDefault", new PhoneMediaPicker(Path.Combine(DataDir, "Pictures")));
        FileSaver.Folder = DownloadsDir;

        Run(() =>
        {
            var appTypes = typeof(LormeDor.App).Assembly.GetTypes();
            var applicationType = appTypes.Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            application = (MauiApplication)Activator.CreateInstance(applicationType, (nint)0, JniHandleOwnership.DoNotTransfer);
            application.PackageName = PackageName;
            MauiAppCompatActivity.CreatePlatformWindow = (_, _) => CreateWindow();
            application.OnCreate();

            context = new MauiContext(new PhoneServices(application.Services, ShowAlert));
            var app = (Application)application.Application;
            app.DescendantAdded += (_, e) => GiveHandlers(e.Element);
            var handler = new AppHandler();
            handler.SetMauiContext(context);
            app.Handler = handler;

            var activityType = appTypes.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            activity = (Activity)Activator.CreateInstance(activityType);
            activity.Application = application;
            activity.Intent = launchIntent ?? new Intent { Action = "android.intent.action.MAIN" };
            activity.PerformCreate(null);
        });
    }

    void CreateWindow()
    {
        var app = (Application)application.Application;
        window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
        var handler = new WindowHandler();
        handler.SetMauiContext(context);
        window.Handler = handler;
        GiveHandlers(window);
        // The platform window subscribes to the pages' alerts; MAUI's subscription asks the services for the dialog.
        var alertManager = typeof(Window).GetProperty("AlertManager", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(window);
        alertManager.GetType().GetMethod("Subscribe")!.Invoke(alertManager, null);
        shell = (Shell)window.Page;
        shell.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(Shell.CurrentState))
                ShowShellContent();
        };
        ShowShellContent();
        ((IWindow)window).Created();
        ((IWindow)window).Activated();
    }

    // What Shell's renderer does: the current ShellContent's page is made when it is shown.
    void ShowShellContent()
    {
        if (shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
            GiveHandlers(content.GetOrCreateContent());
    }

    void GiveHandlers(Element element)
    {
        if (element is Page { Handler: null } page)
        {
            var handler = new PageHandler();
            handler.SetMauiContext(context);
            page.Handler = handler;
        }
        foreach (var child in ((IElementController)element).LogicalChildren)
            GiveHandlers(child);
    }

    Task<bool> ShowAlert(Page page, AlertArguments arguments)
    {
        var alert = new Alert(arguments.Title, arguments.Message, arguments.Accept, arguments.Cancel,
            new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously));
        lock (alerts)
            alerts.Add(alert);
        alert.Answer.Task.ContinueWith(_ => { lock (alerts) alerts.Remove(alert); });
        return alert.Answer.Task;
    }

    void Shutdown()
    {
        if (ui == null)
            return;
        try { ui.Run(() => ((IWindow)window)?.Destroying()).Wait(TimeSpan.FromSeconds(5)); }
        catch (Exception e) { Console.Error.WriteLine($"phone: closing the app: {e.Message}"); }
        (application?.Services as IDisposable)?.Dispose();
        // The process ends on Android; here the messaging plugin's subscribers go with the app.
        var messaging = CrossFirebaseCloudMessaging.Current;
        foreach (var field in messaging.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            field.SetValue(messaging, null);
        ui.Run(() => Application.Current = null).Wait(TimeSpan.FromSeconds(5));
        MauiAppCompatActivity.CreatePlatformWindow = null;
        ui.Dispose();
        ui = null;
        lock (alerts)
            alerts.Clear();
    }

    (string Text, bool Busy) Draw() => Run(() =>
    {
        var busy = ui.Pending > 1;
        try
        {
            Alert alert;
            lock (alerts)
                alert = alerts.FirstOrDefault();
            return (screen.Draw(shell, alert), busy);
        }
        catch (Exception e)
        {
            return ($"(the screen cannot be drawn: {e.Message})", busy);
        }
    });

    // The screen once the UI has settled: unchanged for 400 ms with no work pending, or after 15 s.
    public string Screen()
    {
        var watch = Stopwatch.StartNew();
        string last = null;
        var since = TimeSpan.Zero;
        while (true)
        {
            var (text, busy) = Draw();
            if (text != last || busy || HttpCalls.InFlight > 0)
            {
                last = text;
                since = watch.Elapsed;
            }
            else if (watch.Elapsed - since >= Settled)
                return text;
            if (watch.Elapsed > TimeSpan.FromSeconds(15))
                return text;
            Thread.Sleep(50);
        }
    }

    public string WaitFor(string text, int seconds = 15)
    {
        var watch = Stopwatch.StartNew();
        while (true)
        {
            var (shown, _) = Draw();
            if (shown.Contains(text, StringComparison.OrdinalIgnoreCase))
                return shown;
            if (watch.Elapsed > TimeSpan.FromSeconds(seconds))
                throw new TimeoutException($"'{text}' did not show in {seconds} s. The screen:\n{shown}");
            Thread.Sleep(100);
        }
    }

    Target Find(int number)
    {
        if (screen.Targets.Count == 0)
            Draw();
        return screen.Targets.FirstOrDefault(t => t.Number == number)
            ?? throw new InvalidOperationException($"There is no [{number}] on the screen:\n{Draw().Text}");
    }

    // The element whose visible text is the label (whole, else a part of it), waiting up to 15 s for it to show.
    Target Find(string label)
    {
        var watch = Stopwatch.StartNew();
        while (true)
        {
            var (shown, _) = Draw();
            var targets = screen.Targets;
            bool Whole(Target t) => t.Lines.Prepend(t.Label).Select(l => l.Replace(" (disabled)", "")).Any(l => Same(l, label) || Same(l.Trim('[', ']', ' ', '_'), label));
            var found = targets.FirstOrDefault(Whole) ?? targets.FirstOrDefault(t => t.Lines.FirstOrDefault()?.Contains(label, StringComparison.OrdinalIgnoreCase) == true)
                ?? targets.FirstOrDefault(t => t.Label.Contains(label, StringComparison.OrdinalIgnoreCase));
            if (found != null)
                return found;
            if (watch.Elapsed > TimeSpan.FromSeconds(15))
                throw new InvalidOperationException($"There is no '{label}' to act on. The screen:\n{shown}");
            Thread.Sleep(100);
        }
    }

    static bool Same(string a, string b) => string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

    void Act<T>(Target target, Action<T> action) where T : class => Run(() =>
    {
        // A disabled element throws here, whereas on a device a tap on a disabled view is ignored.
        if (target.Element is VisualElement { IsEnabled: false })
            throw new InvalidOperationException($"[{target.Number}] {target.Label} is disabled.");
        action(target.Element as T ?? target as T
            ?? throw new InvalidOperationException($"[{target.Number}] {target.Label} is a {target.Element?.GetType().Name}, not a {typeof(T).Name}."));
    });

    void Tap(Target target) => Act<Target>(target, t => (t.Tap ?? throw new InvalidOperationException($"[{t.Number}] {t.Label} cannot be tapped."))());

    public void Tap(int number) => Tap(Find(number));

    public void Tap(string label) => Tap(Find(label));

    void Type(Target target, string text) => Act<InputView>(target, input =>
    {
        ((IView)input).IsFocused = true;
        // The whole text is set in one step between focusing and unfocusing, so TextChanged fires
        // once with the full text, whereas typing on a device changes it key by key.
        input.Text = text;
        ((IView)input).IsFocused = false;
    });

    public void Type(int number, string text) => Type(Find(number), text);

    public void Type(string label, string text) => Type(Find(label), text);

    void Switch(Target target) => Act<View>(target, view =>
    {
        switch (view)
        {
            case Switch toggle: toggle.IsToggled = !toggle.IsToggled; break;
            case CheckBox check: check.IsChecked = !check.IsChecked; break;
            case RadioButton radio: ((IRadioButton)radio).IsChecked = true; break;
            default: throw new InvalidOperationException($"[{target.Number}] is a {view.GetType().Name}, not a switch.");
        }
    });

    public void Switch(int number) => Switch(Find(number));

    public void Switch(string label) => Switch(Find(label));

    public void PickTime(int number, string time) => PickTime(Find(number), time);

    /// <summary>
    /// The time is set directly and no picker dialog opens, unlike a tap on a TimePicker on a
    /// device.
    /// </summary>
    void PickTime(Target target, string time) =>
        Act<TimePicker>(target, picker => picker.Time = TimeSpan.ParseExact(time, "hh\\:mm", CultureInfo.InvariantCulture));

    public void PickDate(int number, string date) => PickDate(Find(number), date);

    void PickDate(Target target, string date) =>
        Act<DatePicker>(target, picker => picker.Date = DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture));

    // Pull to refresh on the current page's RefreshView.
    public void Refresh() => Run(() =>
    {
        var refresh = ((IVisualTreeElement)shell.CurrentPage).GetVisualTreeDescendants().OfType<RefreshView>()
            .FirstOrDefault(r => r.IsVisible && r.IsEnabled) ?? throw new InvalidOperationException("The page has nothing to pull to refresh.");
        refresh.IsRefreshing = true;
    });

    // The hardware back button: an alert or a modal page closes, else Shell goes back.
    public void Back() => Run(() =>
    {
        Alert alert;
        lock (alerts)
            alert = alerts.FirstOrDefault();
        if (alert != null)
            alert.Answer.TrySetResult(false);
        else if (shell.Navigation.ModalStack.LastOrDefault() is { } modal)
        {
            if (!modal.SendBackButtonPressed())
                shell.Navigation.PopModalAsync();
        }
        else
            shell.SendBackButtonPressed();
    });

    // The user leaves the app and comes back to it.
    public void Resume() => Run(() =>
    {
        IWindow w = window;
        w.Deactivated();
        w.Stopped();
        w.Resumed();
        w.Activated();
    });

    public void Offline() => Run(() => connectivity.NetworkAccess = NetworkAccess.None);

    public void Online() => Run(() => connectivity.NetworkAccess = NetworkAccess.Internet);

    // A push that reaches the device while the app runs.
    public void PushReceived(IDictionary<string, string> data) => Run(() =>
        FirebaseCloudMessagingImplementation.OnNotificationReceived(
            new FCMNotification(new Dictionary<string, string>(data))));

    // The user taps a push: Android hands its data to the activity as an intent's extras; on a cold start the app
    // is not running and a new MainActivity is launched with it.
    public void PushTapped(IDictionary<string, string> data, bool coldStart = false)
    {
        var intent = new Intent();
        foreach (var (key, value) in data)
            intent.PutExtra(key, value);
        if (coldStart)
        {
            Shutdown();
            // Static fields of the app and its libraries keep their values across this relaunch,
            // whereas a cold start on Android begins in a new process.
            Launch(intent);
        }
        else
            Run(() => activity.PerformNewIntent(intent));
    }
}
