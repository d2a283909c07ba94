/*
 * View model for a modal page where the user picks a 3D printer preset, narrows the list by filter
 * or manufacturer, sorts it by name and sends the choice back to the calling page. A filter can
 * arrive through the "filter-printers" query attribute. Assigning a new Filter or
 * SelectedManufacturer runs FilterListView, which starts Refresh in the background to reload data
 * through OnLoadDataFromFirebaseAsync. The page lifecycle calls OnAppearing and Pages_Loaded, and
 * both lead to OnLoadedAsync, which reloads only when the shared AppData.DataChanged flag is set.
 * IsRefreshing and the busy state are updated on the dispatcher and control whether Refresh can
 * run.
 */
using System.Collections;
using System.Collections.ObjectModel;
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;


namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class SelectPrinterFromPresetsModalPageViewModel : AppViewModel, IQueryAttributable
    {

		#region Properties
		[ObservableProperty]
        public partial Models.Filtering.Custom.FilterPrinter3d Filter { get; set; } = new()
        {
            Identifier = Enums.FilterIdentifier.Printer,
        };
        /// <summary>
        /// The generated setter calls this hook only when a different value is stored, so replacing
        /// the filter (ClearFilter, query attributes, FilterListView) starts a reload.
        /// </summary>
        partial void OnFilterChanged(Models.Filtering.Custom.FilterPrinter3d value) {
            FilterListView();
        }

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        public partial bool IsRefreshing { get; set; } = false;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        public partial Printer3d SelectedPrinter { get; set; } = null;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        public partial IList SelectedList { get; set; } = new ArrayList();

        [ObservableProperty]
        public partial ObservableCollection<Manufacturer> SelectedManufacturers { get; set; } = [];

        [ObservableProperty]
        public partial Manufacturer SelectedManufacturer { get; set; } = null;
        partial void OnSelectedManufacturerChanged(Manufacturer value) {
            FilterListView();
        }

        [ObservableProperty]
        public partial Enums.FilterIdentifier FilterIdentifier { get; set; } = Enums.FilterIdentifier.Printer;

        [ObservableProperty]
        public partial Syncfusion.Maui.DataSource.SortDescriptor DefaultSortDescriptor { get; set; } = new()
        {
            Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending,
            PropertyName = nameof(Printer3d.Name),
        };
        #endregion

        #region Constructor
        public SelectPrinterFromPresetsModalPageViewModel(
            Microsoft.Maui.Dispatching.IDispatcher dispatcher,
            IServiceProvider provider
            ) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

        #region QueryAttributes
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("filter-printers", out object filter) && filter is Models.Filtering.Custom.FilterPrinter3d printerFilter)
            {
                Filter = printerFilter;
                // This raises the notification for bindings even when the same instance arrives,
                // where the generated setter would stay silent; it does not run OnFilterChanged.
                OnPropertyChanged(nameof(Filter));
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// This is re-checked whenever SelectedPrinter or SelectedList changes, through
        /// NotifyCanExecuteChangedFor.
        /// </summary>
        bool UseSelectedItemCommand_CanExcecute() => SelectedPrinter is not null;

        [RelayCommand(CanExecute = nameof(UseSelectedItemCommand_CanExcecute))]
        Task UseSelectedItem()
        {
            Dictionary<string, object> parameters;
            // Both branches send "preset" = true back; the "printer" entry is added only when a
            // printer is selected.
            switch (SelectedPrinter is not null)
            {
                case true:
                    parameters = new()
                    {
                        { "preset", true },
                        { "printer", SelectedPrinter },
                    };
                    break;
                default:
                    parameters = new()
                    {
                        { "preset", true },
                    };
                    break;
            }
            return TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.GoBackAsync(parameters);
        }

        [RelayCommand]
        void ClearFilter()
        {
            try
            {
                TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(true);
                    // Assigning a new inactive filter fires OnFilterChanged, so clearing the
                    // filter also triggers a refresh.
                    Filter = new()
                    {
                        Identifier = Enums.FilterIdentifier.Printer,
                        IsActive = false,
                    };
                });
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            SetBusy(false);
        }

        /// <summary>
        /// Refresh stays disabled while IsRefreshing is true, because IsRefreshing notifies
        /// RefreshCommand.
        /// </summary>
        bool RefreshCommand_CanExcecute() => !IsRefreshing;

        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await OnLoadDataFromFirebaseAsync();
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            // This runs whether or not loading failed, since exceptions are caught above, so the
            // busy state and IsRefreshing are always reset on the dispatcher.
            await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        [RelayCommand]
        void ExecuteSort()
        {
            try
            {
                SetBusy(true);
                // Each call flips the name sort. Descending gives Ascending, and Ascending gives
                // Descending. A null descriptor counts as not ascending, so it becomes Ascending.
                bool IsAcending = false;
                if (DefaultSortDescriptor is not null)
                {
                    IsAcending = DefaultSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
                }
                TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
                {
                    // A new descriptor instance is assigned instead of changing the existing one,
                    // so the property setter raises a change notification for the list binding.
                    DefaultSortDescriptor = new()
                    {
                        PropertyName = "Name",
                        Direction = IsAcending ? Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending,
                    };
                });
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            SetBusy(false);
        }
		#endregion

		#region Functions
		private void FilterListView()
        {
            // A missing filter is rebuilt as inactive and seeded with the currently selected
            // manufacturer, if there is one.
            if (Filter is null)
            {
                Filter = new()
                {
                    Identifier = Enums.FilterIdentifier.Printer,
                    IsActive = false,
                };
                if (SelectedManufacturer is not null)
                    Filter.Manufacturers.Add(SelectedManufacturer);
            }
            // This is fire-and-forget on the thread pool. Refresh logs its own exceptions, so the
            // discarded task does not surface errors here.
            _ = Task.Run(Refresh);
        }

		public void Pages_Loaded(object sender, EventArgs e)
		{
            // The loaded event handler starts the async load without awaiting it, so the UI thread
            // is not blocked.
            Task.Run(OnLoadedAsync);
        
        }
		async Task OnLoadedAsync()
        {
            try
            {
                // A reload happens only when shared app data is flagged as changed. After the
                // refresh completes, the refresh time is stamped and the flag is cleared, so later
                // loads skip the reload until the flag is set again.
                if (Models.Singleton.AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    Models.Singleton.AppData.LastRefresh = DateTime.Now;
                    Models.Singleton.AppData.DataChanged = false;
                }
                await base.OnLoadedAsync();
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc, true);
            }
        }
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true);
                // On the first appearance, settings and data loading are skipped here. IsStartUp
                // is cleared afterward on the dispatcher, so every later appearance loads settings
                // and runs OnLoadedAsync.
                if (!IsStartUp)
                {
                    LoadSettings();
                    _ = Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
				IsStartUp = false;
				SetBusy(false);
			});
        }
		#endregion
	}
}
