namespace TelmeNia.Shared.Core
{
    /// <summary>
    /// Base of the app's view models: the UI dispatcher, the service provider and the shared
    /// loading/busy/start-up state.
    /// </summary>
    public abstract partial class ViewModelBase : ObservableObject
    {
        #region Fields
        int busyCounter;
        #endregion

        #region Properties
        public IDispatcher? Dispatcher { get; set; }
        public IServiceProvider? Provider { get; set; }

        /// <summary>
        /// Set while values are loaded into the view model, so that change handlers don't save them back.
        /// </summary>
        [ObservableProperty]
        public partial bool IsLoading { get; set; }

        /// <summary>
        /// <see langword="true"/> while at least one <see cref="SetBusy"/>(true) has no matching SetBusy(false).
        /// </summary>
        [ObservableProperty]
        public partial bool IsBusy { get; set; }

        [ObservableProperty]
        public partial bool IsRefreshing { get; set; }

        /// <summary>
        /// <see langword="true"/> until the view model has appeared for the first time.
        /// </summary>
        [ObservableProperty]
        public partial bool IsStartUp { get; set; } = true;

        [ObservableProperty]
        public partial bool IsStartingUp { get; set; } = true;
        #endregion

        #region Constructor
        protected ViewModelBase() { }
        protected ViewModelBase(IDispatcher? dispatcher, IServiceProvider? provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Counts nested busy calls: each <paramref name="busy"/> = true needs one false before
        /// <see cref="IsBusy"/> clears. The flag is set on the given dispatcher (or this view
        /// model's) when the caller is not on the UI thread.
        /// </summary>
        public void SetBusy(bool busy = true, IDispatcher? dispatcher = null)
        {
            bool value = busy ? Interlocked.Increment(ref busyCounter) > 0 : DecrementBusy() > 0;
            dispatcher ??= Dispatcher;
            if (dispatcher is not null && dispatcher.IsDispatchRequired)
                dispatcher.Dispatch(() => IsBusy = busyCounter > 0);
            else
                IsBusy = value;
        }

        /// <summary>
        /// Like <see cref="SetBusy"/>, completing once <see cref="IsBusy"/> has been updated.
        /// </summary>
        public Task SetBusyAsync(bool busy = true, IDispatcher? dispatcher = null)
        {
            bool value = busy ? Interlocked.Increment(ref busyCounter) > 0 : DecrementBusy() > 0;
            dispatcher ??= Dispatcher;
            if (dispatcher is not null && dispatcher.IsDispatchRequired)
                return dispatcher.DispatchAsync(() => IsBusy = busyCounter > 0);
            IsBusy = value;
            return Task.CompletedTask;
        }

        int DecrementBusy()
        {
            int current, next;
            do
            {
                current = busyCounter;
                next = Math.Max(0, current - 1);
            }
            while (Interlocked.CompareExchange(ref busyCounter, next, current) != current);
            return next;
        }
        #endregion
    }
}
