namespace TelmeNia.Shared.Core.Dispatch
{
    /// <summary>
    /// Default <see cref="IDispatchManager"/>: uses the dispatcher it was given, else the app's
    /// or the current thread's, else runs inline.
    /// </summary>
    public class DispatchManager(IDispatcher? dispatcher = null) : IDispatchManager
    {
        #region Instance
        /// <summary>
        /// The app's dispatch manager; set at start from the service container. Until then it
        /// finds the dispatcher itself.
        /// </summary>
        public static IDispatchManager Instance { get; set; } = new DispatchManager();
        #endregion

        #region Properties
        public IDispatcher? Dispatcher => dispatcher ?? Application.Current?.Dispatcher ?? Microsoft.Maui.Dispatching.Dispatcher.GetForCurrentThread();
        #endregion

        #region Methods
        /// <summary>
        /// The dispatcher to queue on, or <see langword="null"/> when the code may run right here.
        /// </summary>
        IDispatcher? Target(bool preferImmediate)
        {
            IDispatcher? d = Dispatcher;
            return d is null || (preferImmediate && !d.IsDispatchRequired) ? null : d;
        }

        public bool Dispatch(Action action, bool preferImmediate = true)
        {
            if (Target(preferImmediate) is IDispatcher d)
                return d.Dispatch(action);
            action();
            return true;
        }

        public bool Dispatch(Func<Task> action, bool preferImmediate = true) => Dispatch(() => { _ = action(); }, preferImmediate);

        public async Task<bool> DispatchAsync(Action action, bool preferImmediate = true)
        {
            await DispatchAsync<bool>(() => { action(); return true; }, preferImmediate).ConfigureAwait(false);
            return true;
        }

        public async Task<bool> DispatchAsync(Func<Task> action, bool preferImmediate = true)
        {
            Task task = await DispatchAsync<Task>(action, preferImmediate).ConfigureAwait(false);
            await task.ConfigureAwait(false);
            return true;
        }

        public Task<T> DispatchAsync<T>(Func<T> func, bool preferImmediate = true)
        {
            if (Target(preferImmediate) is not IDispatcher d)
            {
                try { return Task.FromResult(func()); }
                catch (Exception ex) { return Task.FromException<T>(ex); }
            }
            TaskCompletionSource<T> tcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
            bool queued = d.Dispatch(() =>
            {
                try { tcs.SetResult(func()); }
                catch (Exception ex) { tcs.SetException(ex); }
            });
            if (!queued)
                tcs.TrySetException(new InvalidOperationException("The dispatcher did not accept the work."));
            return tcs.Task;
        }
        #endregion
    }
}
