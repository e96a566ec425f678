// Stands in for Android's main (UI) thread and its looper: MAUI's dispatcher and the thread's SynchronizationContext.
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace Phone;

sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider, IDisposable
{
    readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new();
    readonly Thread thread;
    int pending;

    public UiThread(Action<Exception> crashed)
    {
        thread = new Thread(() =>
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                // An exception from posted work goes to crashed and the loop keeps taking work; on
                // Android an uncaught exception on the main thread ends the app.
                try { callback(state); }
                catch (Exception e) { crashed(e); }
                finally { Interlocked.Decrement(ref pending); }
            }
        }) { IsBackground = true, Name = "main" };
        thread.Start();
    }

    // Work queued on the UI thread, counting what runs now.
    public int Pending => Volatile.Read(ref pending);

    public override void Post(SendOrPostCallback d, object state)
    {
        Interlocked.Increment(ref pending);
        try { queue.Add((d, state)); }
        catch (InvalidOperationException) { } // the phone is off

    }

    public override void Send(SendOrPostCallback d, object state)
    {
        if (Thread.CurrentThread == thread)
            d(state);
        else
            Run(() => d(state)).GetAwaiter().GetResult();
    }

    public override SynchronizationContext CreateCopy() => this;

    public Task<T> Run<T>(Func<T> func)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(_ =>
        {
            try { done.SetResult(func()); }
            catch (Exception e) { done.SetException(e); }
        }, null);
        return done.Task;
    }

    public Task Run(Action action) => Run(() => { action(); return true; });

    public bool IsDispatchRequired => Thread.CurrentThread != thread;

    public bool Dispatch(Action action)
    {
        Post(_ => action(), null);
        // Always true, also after Dispose, when Post drops the work; MAUI's Android dispatcher
        // returns the result of Handler.post, which is false once the looper is quitting.
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    public IDispatcher GetForCurrentThread() => this;

    public void Dispose() => queue.CompleteAdding();

    sealed class Timer(UiThread ui) : IDispatcherTimer
    {
        System.Threading.Timer timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            timer = new System.Threading.Timer(_ => ui.Dispatch(() =>
            {
                if (!IsRepeating)
                    Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

// Counts the app's HTTP calls in flight (System.Net.Http's diagnostics), so the screen knows when work is pending.
sealed class HttpCalls : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
{
    static int inFlight;
    static readonly HttpCalls instance = new();
    static IDisposable subscription;

    public static int InFlight => Volatile.Read(ref inFlight);

    public static void Watch() => subscription ??= DiagnosticListener.AllListeners.Subscribe(instance);

    public void OnNext(DiagnosticListener listener)
    {
        if (listener.Name == "HttpHandlerDiagnosticListener")
            listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
    }

    public void OnNext(KeyValuePair<string, object> e)
    {
        if (e.Key.EndsWith(".Start"))
            Interlocked.Increment(ref inFlight);
        else if (e.Key.EndsWith(".Stop"))
            Interlocked.Decrement(ref inFlight);
    }

    public void OnCompleted() { }
    public void OnError(Exception error) { }
}
