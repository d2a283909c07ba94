// Stands in for the MAUI platform's UI-thread dispatcher (IDispatcher, IDispatcherProvider, IDispatcherTimer):
// one dedicated thread runs queued work in order, with its own SynchronizationContext so awaits return to it.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace MauiHost;

/// <summary>The UI thread: a queue of work items run one after another on one thread.</summary>
public sealed class HostDispatcher : IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;

    public HostDispatcher()
    {
        thread = new Thread(Run) { IsBackground = true, Name = "UI" };
        thread.Start();
    }

    void Run()
    {
        SynchronizationContext.SetSynchronizationContext(new HostSynchronizationContext(this));
        foreach (Action work in queue.GetConsumingEnumerable())
        {
            try { work(); }
            catch (Exception exc) { MauiPlatform.Write($"unhandled on the UI thread: {exc}"); }
        }
    }

    public bool IsDispatchRequired => Thread.CurrentThread != thread;

    public bool Dispatch(Action action)
    {
        queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new HostTimer(this);

    /// <summary>Every thread gets the one UI dispatcher, as objects made off the UI thread still belong to it.</summary>
    public IDispatcher GetForCurrentThread() => this;

    /// <summary>Runs <paramref name="work"/> on the UI thread and waits for the task it returns.</summary>
    public Task<T> InvokeAsync<T>(Func<Task<T>> work)
    {
        TaskCompletionSource<T> done = new(TaskCreationOptions.RunContinuationsAsynchronously);
        Dispatch(async () =>
        {
            try { done.SetResult(await work()); }
            catch (Exception exc) { done.SetException(exc); }
        });
        return done.Task;
    }

    public Task InvokeAsync(Func<Task> work) => InvokeAsync(async () => { await work(); return true; });

    public Task<T> InvokeAsync<T>(Func<T> work) => InvokeAsync(() => Task.FromResult(work()));

    sealed class HostSynchronizationContext(HostDispatcher dispatcher) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object? state) => dispatcher.Dispatch(() => d(state));
        public override void Send(SendOrPostCallback d, object? state)
        {
            if (!dispatcher.IsDispatchRequired) d(state);
            else dispatcher.InvokeAsync(() => { d(state); return true; }).Wait();
        }
        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>A timer whose ticks run on the UI thread.</summary>
    sealed class HostTimer(HostDispatcher dispatcher) : IDispatcherTimer
    {
        Timer? timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer is not null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            TimeSpan every = Interval > TimeSpan.Zero ? Interval : TimeSpan.FromMilliseconds(1);
            timer = new Timer(_ => dispatcher.Dispatch(() =>
            {
                if (!IsRunning) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, every, IsRepeating ? every : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
