/*
 * Drives a list page of hourly machine rates: Refresh reloads them, DeleteSelection removes the
 * selected ones after a confirmation dialog, ExecuteSort toggles the name sort, and ClearFilter or
 * navigation parameters replace the filter. Assigning a different Filter starts a background
 * Refresh, and the constructor routes OnDataChanged to Refresh as well. Each operation sets the
 * busy state first and clears it at the end, and changes to bound properties run through the
 * dispatcher. Page load and OnAppearing start OnLoadedAsync on a worker thread, which refreshes
 * only when the shared AppData.DataChanged flag is set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using PrintCostCalculator3d.Models.Filtering.Custom;
using Syncfusion.Maui.DataSource;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels
{
    /// <summary>
    /// The view model for the machine hour rates page
    /// </summary>
    public partial class MachineHourRatesPageViewModel : AppViewModel, IQueryAttributable
    {
        /// <summary>
        /// NotifyCanExecuteChangedFor makes RefreshCommand re-check RefreshCommand_CanExcecute
        /// whenever this flag changes, so a refresh cannot start while IsRefreshing is true.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing = false;

        [ObservableProperty]
        FilterMachineHourlyRate filter = new() { Identifier = Enums.FilterIdentifier.MachineHourlyRate };
        /// <summary>
        /// Runs only when a different Filter object is assigned; changing properties on the current
        /// instance does not call this hook.
        /// </summary>
        partial void OnFilterChanged(FilterMachineHourlyRate value) => FilterListView();

        [ObservableProperty]
        Enums.FilterIdentifier filterIdentifier = Enums.FilterIdentifier.MachineHourlyRate;

        /// <summary>
        /// The initial sort is by Name, descending; ExecuteSort assigns a new descriptor rather
        /// than editing this one, so a change notification is raised.
        /// </summary>
        [ObservableProperty]
        SortDescriptor defaultSortDescriptor = new()
        {
            Direction = ListSortDirection.Descending,
            PropertyName = nameof(TelmeNia.Print3d.SQLite.HourlyMachineRate.Name)
        };

        public MachineHourRatesPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            // Whatever invokes OnDataChanged now reloads this list.
            OnDataChanged = Refresh;
        }

        private void MachineHourRates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Re-raises a notification for the whole HourlyMachineRates property, so bindings read
            // the collection again.
            OnPropertyChanged(nameof(HourlyMachineRates));
        }

        private bool RefreshCommand_CanExcecute() => !IsRefreshing;

        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {

                // The catch below logs and does not rethrow, so the dispatched reset of the busy
                // state and IsRefreshing always runs afterwards.
                await SetBusyAsync(true, Dispatcher);
                await LoadHourlyMachineRatesFromDatabase();
            }
            catch (Exception ex)
            {
                Models.EventLogger.EventManager.Instance.LogError(ex, false);
            }
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);
        }

        [RelayCommand]
        async Task DeleteSelection()
        {
            System.Collections.Generic.List<TelmeNia.Print3d.SQLite.HourlyMachineRate> remainingObjects;
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (SelectedMachineHourRateList is not null && SelectedMachineHourRateList.Count > 0)
                {
                    // The dialog returns true for the Delete button; the number of selected items
                    // is inserted into the localized message.
                    if (await ShellNavigator.Instance.DisplayAlertAsync(
                        Resources.Localization.Strings.DialogDeleteItemsHeadline,
                        string.Format(Resources.Localization.Strings.DialogDeleteItemsFormatedContent, SelectedMachineHourRateList.Count.ToString()),
                        Resources.Localization.Strings.Delete,
                        Resources.Localization.Strings.Close))
                    {
                        // Selected items are removed from this copy, which then replaces
                        // HourlyMachineRates as a new collection, so the page receives one
                        // property change instead of one removal per item.
                        remainingObjects = [.. HourlyMachineRates];
                        // Each access wraps the selection in a new ArrayList, which copies its
                        // items, so the count and the item are read from copies; entries that are
                        // not HourlyMachineRate are skipped.
                        for (int i = 0; i < new System.Collections.ArrayList(SelectedMachineHourRateList).Count; i++)
                        {
                            if (new System.Collections.ArrayList(SelectedMachineHourRateList)[i] is TelmeNia.Print3d.SQLite.HourlyMachineRate machine)
                            {
                                remainingObjects.Remove(machine);
                                // Flagged deleted and saved, as DeleteItem does, so a reload skips it.
                                machine.IsDeleted = true;
                                await TelmeNia.Print3d.SQLite.DatabaseHandler.Instance.SetHourlyMachineRateWithChildrenAsync(machine);
                            }
                        }
                        // Clearing the selection and swapping in the list run through the
                        // dispatcher because both are bound to the page.
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            SelectedMachineHourRateList.Clear();
                            OnPropertyChanged(nameof(SelectedMachineHourRateList));
                            ObservableCollection<TelmeNia.Print3d.SQLite.HourlyMachineRate> machines = [];
                            foreach (TelmeNia.Print3d.SQLite.HourlyMachineRate machine in remainingObjects)
                            {
                                machines.Add(machine);
                            }
                            HourlyMachineRates = machines;
                        }, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Models.EventLogger.EventManager.Instance.LogError(ex, false);
            }
            // Reached after failures too, because the catch swallows the exception.
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        void ClearFilter()
        {
            try
            {
                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(true);
                    // Assigning a new, inactive filter calls OnFilterChanged, which starts a
                    // background Refresh.
                    Filter = new()
                    {
                        Identifier = Enums.FilterIdentifier.MachineHourlyRate,
                        IsActive = false,
                    };
                }, false);
            }
            catch (Exception ex)
            {
                Models.EventLogger.EventManager.Instance.LogError(ex, false);
            }
            SetBusy(false, Dispatcher);
        }

        [RelayCommand]
        void ExecuteSort()
        {
            // Toggles the direction: if the current one is Ascending the new one is Descending,
            // otherwise (Descending or a null descriptor) it is Ascending; starting from the
            // default, the first run gives Ascending and the second gives Descending.
            bool IsAcending = false;
            try
            {
                SetBusy(true, Dispatcher);
                if (DefaultSortDescriptor is not null)
                {
                    IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
                }
                DispatchManager.Instance.Dispatch(() =>
                {
                    DefaultSortDescriptor = new()
                    {
                        PropertyName = nameof(TelmeNia.Print3d.SQLite.HourlyMachineRate.Name),
                        Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending,
                    };
                }, false);

            }
            catch (Exception ex)
            {
                Models.EventLogger.EventManager.Instance.LogError(ex, false);
            }
            SetBusy(false, Dispatcher);
        }

        private void FilterListView()
        {
            if (Filter is not null)
            {
                // Refresh is started without being awaited, so the Filter setter returns at once;
                // a null Filter causes no reload.
                Task.Run(Refresh);
            }
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Recognized navigation keys are "filter-hmrs" and "hourlymachinerate"; values of the
            // wrong type are ignored.
            if (query.TryGetValue("filter-hmrs", out object? FilterObject))
            {
                if (FilterObject is FilterMachineHourlyRate filter)
                {
                    // This assignment already starts a reload through OnFilterChanged; the next
                    // line raises a second notification.
                    Filter = filter;
                    OnPropertyChanged(nameof(Filter));
                }
            }
            if (query.TryGetValue("hourlymachinerate", out object? HourlyMachineRateObject))
            {
                if (HourlyMachineRateObject is TelmeNia.Print3d.SQLite.HourlyMachineRate rate)
                {
                    SelectedHourlyMachineRate = rate;
                    OnPropertyChanged(nameof(SelectedHourlyMachineRate));
                }
            }
        }

        public void Pages_Loaded(object sender, EventArgs e)
        {
            // Fire-and-forget: OnLoadedAsync runs on a worker thread and any exception it throws
            // is not observed here.
            Task.Run(OnLoadedAsync);
        }

        private async Task OnLoadedAsync()
        {
            await SetBusyAsync(true, Dispatcher);

            // Reloads only when the shared flag is set; the flag is cleared and LastRefresh
            // stamped afterwards even if loading failed, because Refresh catches its own errors.
            if (Models.Singleton.AppData.DataChanged)
            {
                await Task.Run(Refresh);
                Models.Singleton.AppData.DataChanged = false;
                Models.Singleton.AppData.LastRefresh = DateTime.Now;
            }

            // The base load step runs after any refresh has finished.
            await base.OnLoadedAsync();

            await SetBusyAsync(false, Dispatcher);
        }


        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                SetBusy(true, Dispatcher);
                // On the first appearance, while IsStartUp is true, settings are not loaded and
                // OnLoadedAsync is not started; the dispatched block below sets IsStartUp to false
                // so that later appearances do both.
                if (IsStartUp == false)
                {
                    LoadSettings();
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception ex)
            {
                Models.EventLogger.EventManager.Instance.LogError(ex, false);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            }, false);
        }
    }
}
