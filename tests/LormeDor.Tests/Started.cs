using Backend;
using Microsoft.AspNetCore.Builder;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LormeDor.Tests;

/// <summary>
/// The back-end stand-in and the app started through the phone stand-in, as the program joins them.
/// </summary>
public sealed class Started : IDisposable
{
    public WebApplication Server { get; }
    public BackendData Data { get; }
    public global::Phone.Phone Phone { get; private set; }
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "lormedor-test-" + Guid.NewGuid().ToString("N"));

    Started(bool signedIn, Action<BackendData> arrange)
    {
        Server = BackendHost.Start();
        Data = BackendHost.Data(Server);
        arrange?.Invoke(Data);
        Phone = global::Phone.Phone.Start(new global::Phone.PhoneOptions { DataDir = dataDir, SignedIn = signedIn });
    }

    public static Started SignedIn(Action<BackendData> arrange = null) => new(true, arrange);

    public static Started SignedOut() => new(false, null);

    /// <summary>Signed in, on Home after the preload sync.</summary>
    public static Started AtHome()
    {
        var started = SignedIn();
        started.Phone.WaitFor("Home");
        return started;
    }

    // The filters and the list are enabled again a moment after a load ends.
    public static void WhenEnabled(Action act)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (true)
        {
            try { act(); return; }
            catch (InvalidOperationException e) when (watch.Elapsed < TimeSpan.FromSeconds(5) && (e.Message.Contains("disabled") || e.Message.Contains("nothing to pull"))) { }
            Thread.Sleep(100);
        }
    }

    public T Read<T>(Func<BackendData, T> read)
    {
        lock (Data.Sync) return read(Data);
    }

    public void Dispose()
    {
        Phone?.Stop();
        Server.StopAsync().GetAwaiter().GetResult();
        Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
