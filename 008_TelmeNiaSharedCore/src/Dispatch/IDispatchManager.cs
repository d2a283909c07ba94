namespace TelmeNia.Shared.Core.Dispatch
{
    /// <summary>
    /// Runs code on the UI thread. With <c>preferImmediate</c> (the default) code already on the UI
    /// thread runs at once; with <see langword="false"/> it is always queued. Without any
    /// dispatcher (no UI) the code runs inline.
    /// </summary>
    public interface IDispatchManager
    {
        #region Properties
        IDispatcher? Dispatcher { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Fire and forget. Returns <see langword="false"/> when the dispatcher refused the work.
        /// </summary>
        bool Dispatch(Action action, bool preferImmediate = true);
        bool Dispatch(Func<Task> action, bool preferImmediate = true);
        /// <summary>
        /// Completes when the work has run; exceptions reach the caller.
        /// </summary>
        Task<bool> DispatchAsync(Action action, bool preferImmediate = true);
        Task<bool> DispatchAsync(Func<Task> action, bool preferImmediate = true);
        Task<T> DispatchAsync<T>(Func<T> func, bool preferImmediate = true);
        #endregion
    }
}
