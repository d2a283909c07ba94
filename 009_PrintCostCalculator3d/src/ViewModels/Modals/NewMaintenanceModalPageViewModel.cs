/*
 * Backs a modal form for creating or editing a printer maintenance entry. Navigation passes an
 * existing entry and a printer through ApplyQueryAttributes, and assigning the entry switches the
 * form into edit mode and copies its fields into the bound properties. Save either writes those
 * properties back into the entry or builds a new one. It then persists the entry, rewrites the
 * printer's maintenance list from Services, flags the shared data as changed and navigates back
 * with the entry. Load and appearance events reload printers only while that shared flag is set,
 * then clear it.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Singleton;
using System.Collections;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewMaintenanceModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Overrides
        /// <summary>
        /// Reads the optional "maintenance" and "printer" navigation values and ignores values of
        /// any other type. The explicit notifications fire even when the same instance arrives
        /// again, because the generated setters raise change events only for a different value.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("maintenance", out var selected) && selected is Maintenance3d maintenance)
            {
                // Assigning here runs OnMaintenanceChanged, which turns on edit mode and loads the
                // entry's fields into the form.
                Maintenance = maintenance;
                OnPropertyChanged(nameof(Maintenance));
            }
            if (query.TryGetValue("printer", out var printer) && printer is Printer3d p)
            {
                Printer = p;
                OnPropertyChanged(nameof(Printer));
            }
        }
        #endregion
        #region Properties
        [ObservableProperty]
        public partial bool HasChanges { get; set; } = false;

        [ObservableProperty]
        public partial bool IsEdit { get; set; } = false;

        [ObservableProperty]
        public partial Maintenance3d? Maintenance { get; set; } = null;

        [ObservableProperty]
        public partial Printer3d? Printer { get; set; } = null;

        /// <summary>
        /// Identity used when Save builds a new entry; loading an entry for editing replaces it
        /// with that entry's Id.
        /// </summary>
        [ObservableProperty]
        public partial Guid Id { get; set; } = Guid.NewGuid();

        [ObservableProperty]
        public partial bool ShowDatePicker { get; set; } = false;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial string Description { get; set; } = string.Empty;

        [ObservableProperty]
        public partial double Duration { get; set; } = 0;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial double Costs { get; set; } = 0;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial DateTime Date { get; set; } = DateTime.Now;

        /// <summary>
        /// Save appends newly created entries here and copies the whole collection into the
        /// printer's maintenance list.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<Maintenance3d> Services { get; set; } = [];

        [ObservableProperty]
        public partial IList SelectedAttributeList { get; set; } = new ArrayList();
        #endregion

        #region Constructor
        public NewMaintenanceModalPageViewModel(IDispatcher dispatcher, System.IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

        #region Private methods

        private void Printers_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Printers));
        }
        #endregion

        #region Commands

        [RelayCommand]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await LoadPrintersFromDatabase();

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Re-selects the printer with the same Id from the freshly loaded list, so the
                    // form points at the new instance. If that Id is gone it falls back to the
                    // first printer, and to null when the list is empty.
                    Printer = Printers?.FirstOrDefault(m => m?.Id == Printer?.Id) ?? Printers?.FirstOrDefault();
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Runs after success and after a logged failure, so the busy indicator and refresh
            // flag are cleared in both cases.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        private bool SaveCommand_CanExcecute()
        {
            // Enables Save once a description is entered and the cost is not negative. For
            // example, "Nozzle swap" with Costs 0 passes, while Costs -5 or an empty or null
            // description disables the button.
            return Description?.Length > 0 && Costs >= 0;
        }

        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        private async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Edit mode changes the loaded entry in place. Otherwise a new entry is built
                    // with the form's Id and added to Services.
                    if (IsEdit && Maintenance is not null)
                    {
                        Maintenance.Description = Description;
                        Maintenance.Duration = Duration;
                        Maintenance.Costs = Costs;
                        Maintenance.Date = Date;
                    }
                    else
                    {
                        Maintenance = new Maintenance3d()
                        {
                            Id = Id,
                            Description = Description,
                            Duration = Duration,
                            Costs = Costs,
                            Date = Date,
                        };
                        Services.Add(Maintenance);
                    }
                });
                // Runs after the dispatched block, so Maintenance is already set in both branches.
                await DatabaseHandler.Instance.SetMaintenanceWithChildrenAsync(Maintenance);

                if (Printer is not null)
                {
                    // Replaces the printer's list with a copy of Services before storing the
                    // printer with its children.
                    Printer.Maintenances = [.. Services];
                    await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(Printer);
                }

                // Marks shared data as stale so that the next page load runs Refresh.
                AppData.DataChanged = true;

                // Reached only when both writes succeed; an exception skips navigation and the
                // modal stays open.
                await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>()
                {
                    { "maintenance", Maintenance }
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        private void LoadItemForEdit()
        {
            try
            {
                // Date is copied as well, so in edit mode the date field shows the stored value
                // rather than the current time.
                if (Maintenance is not null)
                {
                    // Copying the Id keeps the form tied to the edited entry rather than to the
                    // Guid made at construction.
                    Id = Maintenance.Id;
                    Description = Maintenance.Description;
                    Duration = Maintenance.Duration;
                    Costs = Maintenance.Costs;
                    Date = Maintenance.Date;
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Overrides

        public void Pages_Loaded(object? sender, EventArgs e)
        {
            Task.Run(OnLoadedAsync);
        }

        private async Task OnLoadedAsync()
        {
            try
            {
                // Printers are reloaded only after a save has marked the data as changed. Clearing
                // the flag stops later loads from reloading until the next change.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                await base.OnLoadedAsync();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, true);
            }
        }
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // The first appearance skips settings and loading. Later appearances load settings
                // and start the load without awaiting it.
                if (!IsStartUp)
                {
                    LoadSettings();
                    _ = Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Clears busy on the dispatcher without waiting for the background load started above.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }

        partial void OnMaintenanceChanged(Maintenance3d? value)
        {
            // A null entry turns edit mode off and keeps the current form values.
            IsEdit = value is not null;
            if (IsEdit)
            {
                LoadItemForEdit();
            }
        }
        #endregion
    }
}
