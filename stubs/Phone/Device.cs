// Stands in for the Android device services behind MAUI Essentials: preferences and secure storage (JSON files in the
// phone's data folder), the file system (app data, cache, the app package's Resources/Raw), network access,
// device and app info, and a photo picker.
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Phone;

sealed class JsonFileStore(string path)
{
    readonly object gate = new();

    public Dictionary<string, string> Read()
    {
        lock (gate)
            return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new();
    }

    public void Change(Action<Dictionary<string, string>> change)
    {
        lock (gate)
        {
            var values = Read();
            change(values);
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }
}

sealed class PhonePreferences(string path) : IPreferences
{
    readonly JsonFileStore store = new(path);

    static string Key(string key, string sharedName) => sharedName == null ? key : $"{sharedName}/{key}";

    public bool ContainsKey(string key, string sharedName = null) => store.Read().ContainsKey(Key(key, sharedName));

    public void Remove(string key, string sharedName = null) => store.Change(v => v.Remove(Key(key, sharedName)));

    public void Clear(string sharedName = null) =>
        store.Change(v => { foreach (var k in v.Keys.Where(k => sharedName == null ? !k.Contains('/') : k.StartsWith(sharedName + "/")).ToList()) v.Remove(k); });

    /// <summary>
    /// Any type is stored here as JSON. MAUI's preferences accept only simple types such as
    /// strings, numbers, bool and DateTime, and throw for any other type.
    /// </summary>
    public void Set<T>(string key, T value, string sharedName = null) =>
        store.Change(v => v[Key(key, sharedName)] = JsonSerializer.Serialize(value));

    public T Get<T>(string key, T defaultValue, string sharedName = null) =>
        store.Read().TryGetValue(Key(key, sharedName), out var json) ? JsonSerializer.Deserialize<T>(json) : defaultValue;
}

/// <summary>
/// Values sit as plain text in the JSON file, whereas MAUI on Android encrypts them with a key held
/// in the Android keystore.
/// </summary>
sealed class PhoneSecureStorage(string path) : ISecureStorage
{
    readonly JsonFileStore store = new(path);

    public Task<string> GetAsync(string key) => Task.FromResult(store.Read().GetValueOrDefault(key));

    public Task SetAsync(string key, string value)
    {
        store.Change(v => v[key] = value);
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        var removed = false;
        store.Change(v => removed = v.Remove(key));
        return removed;
    }

    public void RemoveAll() => store.Change(v => v.Clear());
}

sealed class PhoneFileSystem(string appData, string cache) : IFileSystem
{
    static string PackageFile(string filename) => Path.Combine(AppContext.BaseDirectory, "Raw", filename.Replace('\\', '/'));

    public string AppDataDirectory => appData;
    public string CacheDirectory => cache;

    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        File.Exists(PackageFile(filename)) ? Task.FromResult<Stream>(File.OpenRead(PackageFile(filename))) : throw new FileNotFoundException(filename);

    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(PackageFile(filename)));
}

sealed class PhoneConnectivity : IConnectivity
{
    NetworkAccess access = NetworkAccess.Internet;

    public IEnumerable<ConnectionProfile> ConnectionProfiles => access == NetworkAccess.Internet ? [ConnectionProfile.WiFi] : [];

    /// <summary>
    /// The setter is not part of IConnectivity; it lets the phone switch the network and raises
    /// ConnectivityChanged only when the value really changes, and any value but Internet also
    /// empties ConnectionProfiles.
    /// </summary>
    public NetworkAccess NetworkAccess
    {
        get => access;
        set
        {
            if (access == value)
                return;
            access = value;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(access, ConnectionProfiles));
        }
    }

    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
}

sealed class PhoneDeviceInfo : IDeviceInfo
{
    public string Model => "Phone";
    public string Manufacturer => "LormeDor";
    public string Name => "phone";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

sealed class PhoneAppInfo(string packageName) : IAppInfo
{
    public string PackageName => packageName;
    public string Name => "LormeDor";
    public string VersionString => "1.0";
    public Version Version => new(1, 0);
    public string BuildString => "1";
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

    // The app's system settings screen opens over the app; the user comes back to it unchanged.
    public void ShowSettingsUI() { }
}

// The gallery holds one photo, a small PNG the phone makes; picking gives it.
sealed class PhoneMediaPicker(string galleryDir) : IMediaPicker
{
    public bool IsCaptureSupported => false;

    /// <summary>
    /// No picker is shown and no cancel can give null; each call rewrites the same file and returns
    /// it.
    /// </summary>
    public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
    {
        Directory.CreateDirectory(galleryDir);
        var path = Path.Combine(galleryDir, "photo.png");
        File.WriteAllBytes(path, Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
        return Task.FromResult(new FileResult(path, "image/png"));
    }

    public async Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null) => [await PickPhotoAsync(options)];
    public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => throw new FeatureNotSupportedException();
    public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => Task.FromResult<FileResult>(null);
    public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) => Task.FromResult(new List<FileResult>());
    public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => throw new FeatureNotSupportedException();
}

static class Essentials
{
    // MAUI's only setters for its device services are internal; the platform build calls them, here the phone does.
    public static void Install(Type facade, string setter, object implementation) =>
        facade.GetMethod(setter, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [implementation]);
}
