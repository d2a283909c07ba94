/*
 * Keeps the maintenance and repair records of one chosen 3D printer for a page, along with their
 * summed costs, a filter, a date sort and a multi-selection for deletion. Changing SelectedPrinter
 * rebuilds Maintenances from that printer's records, and changing Maintenances recomputes
 * TotalCosts and copies the collection to the base class. Refresh reloads all printers with their
 * children from the SQLite handler and tries to keep the same printer selected by Id. Property and
 * collection changes run on the dispatcher, and long work is pushed to Task.Run. Edits to the
 * collection are written back to the printer through a CollectionChanged handler.
 */
namespace PrintCostCalculator3d.ViewModels
{
    using TelmeNia.Print3d.SQLite;
    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Input;
    using Microsoft.Maui.Dispatching;
    using PrintCostCalculator3d.Enums;
    using PrintCostCalculator3d.Models.Filtering.Custom;
    using Syncfusion.Maui.DataSource;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using EventLogger = PrintCostCalculator3d.Models.EventLogger;
    using localization = PrintCostCalculator3d.Resources.Localization;
    using NavigationManager = TelmeNia.Shared.Core.NavigationManager;
    using Shared = TelmeNia.Shared;

    public partial class MaintenanceAndRepairPageViewModel : AppViewModel, IQueryAttributable
    {
        /// <summary>
        /// Reads the "filter-maintenance" navigation query value and applies it only if it is a
        /// FilterMaintenance; the extra change notification fires even when the same filter
        /// instance is passed, because the generated setter stays silent when the value is
        /// unchanged.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("filter-maintenance", out object? value))
            {
                if (value is FilterMaintenance filter)
                {
                    Filter = filter;
                    OnPropertyChanged(nameof(Filter));
                }
            }
        }


        #region Properties
        /// <summary>
        /// Changing this re-evaluates RefreshCommand, so the command is disabled while a refresh is
        /// flagged as running.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing = false;

        [ObservableProperty]
        FilterMaintenance? filter = new()
        {
            Identifier = FilterIdentifier.Maintenance
        };

        [ObservableProperty]
        double totalCosts = 0.0;

        /// <summary>True when there is at least one printer to keep maintenances for.</summary>
        [ObservableProperty]
        bool isReady = false;

        [ObservableProperty]
        Printer3d? selectedPrinter;

        [ObservableProperty]
        Maintenance3d? selectedService;

        /// <summary>
        /// Setting this runs OnMaintenancesChanged, which also updates TotalCosts and the base
        /// copy.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<Maintenance3d>? maintenances = [];

        [ObservableProperty]
        FilterIdentifier filterIdentifier = FilterIdentifier.Maintenance;

        /// <summary>
        /// Starts as newest first by Date; ExecuteSort replaces it with the opposite direction.
        /// </summary>
        [ObservableProperty]
        SortDescriptor defaultSortDescriptor = new()
        { 
            Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending,
            PropertyName = "Date"
        };

        /// <summary>
        /// Holds the items picked in the view, which DeleteSelection reads and then clears.
        /// </summary>
        [ObservableProperty]
        IList selectedList = new ArrayList();
        #endregion

        #region Constructor
        public MaintenanceAndRepairPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            this.Dispatcher = dispatcher;
            this.Provider = provider;

            // Settings load before OnDataChanged is set, so the initial load does not go through
            // Refresh.
            this.LoadSettings();
            this.OnDataChanged = this.Refresh;
        }

        private void LoadSettings()
        {
            base.LoadSettings();
            this.IsLoading = true;

            this.IsReady = this.Printers?.Count > 0;
            // Picks the first printer when none is selected, otherwise the printer with the same
            // Id; if that Id is gone the selection becomes null.
            this.SelectedPrinter = this.SelectedPrinter is null && this.Printers?.Count > 0 ? this.Printers[0] : this.Printers?.FirstOrDefault(printer => printer.Id == this.SelectedPrinter?.Id);
            if (this.SelectedPrinter is not null)
            {
                ObservableCollection<Maintenance3d> maintenancesCollection = [];
                // Assigning SelectedPrinter has already rebuilt Maintenances in
                // OnSelectedPrinterChanged, and this loop builds it again from the same printer.
                foreach (Maintenance3d? maintenance in this.SelectedPrinter.Maintenances)
                {
                    maintenancesCollection.Add(maintenance);
                }
                this.Maintenances = maintenancesCollection;
            }
            // The handler is attached to whichever collection is current after the rebuild.
            this.Maintenances.CollectionChanged += this.Services_CollectionChanged;
            this.IsLoading = false;
        }

        private void Services_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("Services");
            if (this.SelectedPrinter is null) return;

            // Writes the edited collection back to the printer as a new list, so the printer's
            // record list follows additions and removals.
            this.SelectedPrinter.Maintenances = this.Maintenances.ToList();
        }
        #endregion

        #region Commands


        /// <summary>
        /// Backs the CanExecute of RefreshCommand.
        /// </summary>
        private bool RefreshCommand_CanExcecute()
        {
            return !this.IsRefreshing;
        }

        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {
                await this.SetBusyAsync();

                // The database read runs off the dispatcher, and only the assignment of the
                // results is dispatched.
                List<Printer3d> printers = await DatabaseHandler.Instance.GetPrintersWithChildrenAsync();

                await Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
                {
                    this.Printers = new(printers);

                    this.IsReady = this.Printers.Count > 0;
                    this.SelectedPrinter = this.SelectedPrinter is null && this.Printers.Count > 0 ? this.Printers[0] : this.Printers.FirstOrDefault(printer => printer?.Id == this.SelectedPrinter?.Id);

                    if (this.SelectedPrinter is not null)
                    {
                        ObservableCollection<Maintenance3d> maintenancesCollection = [];
                        foreach (Maintenance3d? maintenance in this.SelectedPrinter.Maintenances)
                        {
                            maintenancesCollection.Add(maintenance);
                        }
                        this.Maintenances = maintenancesCollection;
                    }
                    // Detaching before attaching keeps the handler from being subscribed twice
                    // when Maintenances is still the same collection.
                    this.Maintenances.CollectionChanged -= this.Services_CollectionChanged;
                    this.Maintenances.CollectionChanged += this.Services_CollectionChanged;
                });
            }
            catch (Exception ex)
            {
                EventLogger.EventManager.Instance.LogError(ex);
            }
            // Runs even after a logged failure, so the busy state and IsRefreshing are always
            // reset and the command is enabled again.
            await Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
            {
                this.SetBusy(false);
                this.IsRefreshing = false;
            });
        }

        [RelayCommand]
        async Task DeleteSelection()
        {
            try
            {
                await this.SetBusyAsync(true);
                // Nothing happens unless something is selected and the user confirms in the
                // dialog.
                if (this.SelectedList is not null && this.SelectedList.Count > 0)
                {
                    bool answer =
                    await NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                        localization.Strings.DialogDeleteItemsHeadline,
                        string.Format(localization.Strings.DialogDeleteItemsFormatedContent, this.SelectedList.Count.ToString()),
                        localization.Strings.Delete,
                        localization.Strings.Close);

                    if (answer)
                    {
                        // Removes the picked items from a copy; for example, with five records and
                        // two selected, three remain and TotalCosts becomes the sum of those three
                        // costs.
                        List<Maintenance3d> filteredFilaments = this.Maintenances.ToList();
                        // The selection is copied first so that clearing SelectedList later cannot
                        // change the items being removed, and any entry that is not a
                        // Maintenance3d is skipped.
                        IList list = new ArrayList(this.SelectedList);
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] is Maintenance3d maintenance)
                                filteredFilaments.Remove(maintenance);
                        }

                        await Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
                        {
                            this.SelectedList.Clear();
                            this.OnPropertyChanged(nameof(this.SelectedList));

                            // Assigning a new collection also runs OnMaintenancesChanged, which
                            // recomputes TotalCosts.
                            this.Maintenances = new(filteredFilaments);
                            if (this.Maintenances is not null)
                            {
                                this.TotalCosts = this.Maintenances.Sum(service => service.Costs);
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                EventLogger.EventManager.Instance.LogError(ex);
            }
            await this.SetBusyAsync(false);
        }

        [RelayCommand]
        void ClearFilter()
        {
            try
            {
                // Replacing Filter with a fresh maintenance filter runs OnFilterChanged, which
                // starts a refresh.
                Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
                {
                    this.SetBusy(true);
                    this.Filter = new()
                    {
                        Identifier = FilterIdentifier.Maintenance
                    };
                });
            }
            catch (Exception ex)
            {
                EventLogger.EventManager.Instance.LogError(ex);
            }
            this.SetBusy(false);
        }

        [RelayCommand]
        void ExecuteSort()
        {
            try
            {
                this.SetBusy();
                // Records whether the current sort is ascending, and treats a null descriptor as
                // descending.
                bool IsAcending = false;
                if (this.DefaultSortDescriptor is not null)
                {
                    IsAcending = this.DefaultSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
                }

                Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
                {
                    // Flips the direction on each call: descending becomes ascending, and
                    // ascending becomes descending.
                    this.DefaultSortDescriptor = new()
                    {
                        PropertyName = "Date",
                        Direction = IsAcending ? Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending
                    };
                });
            }
            catch (Exception ex)
            {
                EventLogger.EventManager.Instance.LogError(ex);
            }
            this.SetBusy(false);
        }
        #endregion

        #region Methods

        void FilterListView()
        {
            if (this.Filter is not null)
            {
                // Refresh runs on a background thread without being awaited, so errors surface
                // only through Refresh's own logging.
                Task.Run(this.Refresh);
            }
        }

        // Events
        public void Pages_Loaded(object sender, EventArgs e)
        {
            // Loading is started without awaiting, so the event handler returns at once.
            Task.Run(this.OnLoadedAsync);
        }

        async Task OnLoadedAsync()
        {
            await this.SetBusyAsync();
            // Reloads only when the shared app data is flagged as changed, then clears the flag
            // and records the refresh time.
            if (Models.Singleton.AppData.DataChanged)
            {
                await Task.Run(this.Refresh);
                Models.Singleton.AppData.DataChanged = false;
                Models.Singleton.AppData.LastRefresh = DateTime.Now;
            }
            await base.OnLoadedAsync();
            await this.SetBusyAsync(false);
        }

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                this.SetBusy();
                // While IsStartUp is set, settings are not reloaded on this appearance; on later
                // appearances settings reload and the loaded logic runs in the background.
                if (!this.IsStartUp)
                {
                    this.LoadSettings();
                    Task.Run(this.OnLoadedAsync);
                }
            }
            catch (Exception ex)
            {
                EventLogger.EventManager.Instance.LogError(ex);
            }

            // IsStartUp is cleared on the dispatcher after every appearance, including one that
            // threw.
            Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
                this.IsStartUp = false;
                this.SetBusy(false);
            });
        }


        partial void OnFilterChanged(FilterMaintenance? value)
        {
            this.FilterListView();
        }

        partial void OnSelectedPrinterChanged(Printer3d? value)
        {
            // Mirrors the selection into the base class, then lists that printer's records; a null
            // printer gives an empty collection.
            base.SelectedPrinter = value;
            ObservableCollection<Maintenance3d> servicesCollection = [];
            foreach (Maintenance3d? maintenance in (value?.Maintenances ?? []))
            {
                servicesCollection.Add(maintenance);
            }
            this.Maintenances = servicesCollection;
        }

        partial void OnMaintenancesChanged(ObservableCollection<Maintenance3d>? value)
        {
            base.Maintenances = value;
            // Sums the Costs of every record, or gives 0 for a null collection; for example,
            // records costing 12.5 and 7.5 give 20.
            this.TotalCosts = value is not null ? value.Sum(service => service.Costs) : 0.0;
        }
        #endregion




    }
}
