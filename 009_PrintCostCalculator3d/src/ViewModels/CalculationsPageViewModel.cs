/*
 * Backs a page that lists saved 3D print calculations. It reloads them from the database, deletes
 * the selected ones by flagging them deleted and saving them, toggles sorting by name, and sums
 * the costs and print time of the current selection. A Filter the setter accepts as new goes
 * through OnFilterChanged into FilterListView, which starts Refresh on a worker task. Refresh,
 * DeleteSelection and the appearing handlers raise the busy state and put collection and flag
 * updates back on the dispatcher. Selection totals are recomputed both when the selection
 * collection is replaced and when items are added to or removed from it.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Configuration;
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Views;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.ListView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class CalculationsPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties
        public SearchableListView ListView;

        /// <summary>
        /// Starts as an inactive-by-default calculation filter; replacing it reloads the list
        /// through OnFilterChanged.
        /// </summary>
        [ObservableProperty]
        FilterCalculation3d filter = new() { Identifier = Enums.FilterIdentifier.Calculation };

        /// <summary>
        /// While true, RefreshCommand cannot execute; the attribute makes the command re-check this
        /// each time the flag changes, so a second load cannot start on top of a running one.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing;

        [ObservableProperty]
        FilterIdentifier filterIdentifier = FilterIdentifier.Calculation;

        /// <summary>
        /// Initial order is by name, descending; ExecuteSort replaces this object rather than
        /// editing it, so a change notification is raised.
        /// </summary>
        [ObservableProperty]
        SortDescriptor defaultSortDescriptor = new()
        {
            Direction = ListSortDirection.Descending,
            PropertyName = nameof(Calculation3d.Name)
        };

        /// <summary>
        /// Sum over the current selection, 0 when nothing is selected; kept current by
        /// OnSelectedCalculationsChanged.
        /// </summary>
        [ObservableProperty]
        double totalCosts;

        [ObservableProperty]
        double totalPrintTime;

        [ObservableProperty]
        ObservableCollection<object> selectedCalculations = [];

        [ObservableProperty]
        ObservableCollection<object> selectedCalculationObjectList = [];

        #endregion

        #region Constructors
        public CalculationsPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            // Refresh is handed to OnDataChanged, so whoever invokes that callback reloads the
            // list through the same path as the command.
            OnDataChanged = Refresh;
            // The initial collection comes from the field initializer, which bypasses the
            // generated setter and its change hook, so it is subscribed here by hand; later
            // replacements are rewired in the two-argument OnSelectedCalculationsChanged.
            SelectedCalculations.CollectionChanged += SelectedCalculations_CollectionChanged;
        }
        #endregion

        #region Commands
        bool RefreshCommand_CanExcecute() => !IsRefreshing;
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                await LoadCalculationsFromDatabase();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Runs after the catch, so busy and IsRefreshing are cleared on the dispatcher even
            // when loading failed, which re-enables the command.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);
        }

        [RelayCommand]
        async Task DeleteSelection()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                int elements = 0;
                // The count is read once, before the dialog, and serves both as the prompt text
                // and as the loop bound; with 3 selected items the message is formatted with "3".
                elements = SelectedCalculations.Count;
                if (elements > 0)
                {
                    // Nothing changes unless the user confirms; declining leaves the selection and
                    // the list as they were.
                    if (await ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogDeleteItemsHeadline,
                        string.Format(Strings.DialogDeleteItemsFormatedContent, $"{elements}"),
                        Strings.Delete,
                        Strings.Close
                        )
                    )
                    {
                        // Works on a copy so the bound Calculations collection is swapped once, on
                        // the dispatcher, instead of being edited item by item from this task.
                        List<Calculation3dEnhanced> items = [.. Calculations];
                        for (int i = 0; i < elements; i++)
                        {
                            // Selected entries that are not Calculation3dEnhanced are skipped.
                            // This keeps the selection length and the removed count from having to
                            // match. Each removed one is flagged deleted and saved, as DeleteItem does.
                            if (SelectedCalculations[i] is Calculation3dEnhanced calc)
                            {
                                _ = items.Remove(calc);
                                calc.IsDeleted = true;
                                await DatabaseHandler.Instance.SetCalculationAsync(calc);
                            }
                        }
                        // Replacing the selection runs OnSelectedCalculationsChanged, which resets
                        // both totals to 0 and moves the collection subscription to the new empty
                        // collection.
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            SelectedCalculations = [];
                            Calculations = [.. items];
                        }, false);
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Reached on success, on a declined dialog, on an empty selection and after an error
            // alike.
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
                    // When the setter accepts this new inactive filter, OnFilterChanged reloads
                    // the list with no filtering applied.
                    Filter = new()
                    {
                        Identifier = Enums.FilterIdentifier.Calculation,
                        IsActive = false
                    };
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }

        [RelayCommand]
        void ExecuteSort()
        {
            try
            {
                SetBusy(true, Dispatcher);
                // Flips the current direction: from the default Descending this stays false and
                // the new descriptor is Ascending, and a second call turns it back to Descending.
                // A null descriptor counts as descending, so the first sort is then ascending.
                bool IsAcending = false;

                if (DefaultSortDescriptor is not null)
                {
                    IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
                }
                DispatchManager.Instance.Dispatch(() =>
                {
                    // A new descriptor is assigned on the dispatcher so the bound list sees a
                    // property change; the sort property is always Name.
                    DefaultSortDescriptor = new()
                    {
                        PropertyName = nameof(Calculation3dEnhanced.Name),
                        Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending
                    };
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }
        #endregion

        #region Methods

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("filter-calculations", out object o))
            {
                // A value of any other type is ignored and the current filter stays in place.
                FilterCalculation3d? filter = o as FilterCalculation3d;
                if (filter is not null)
                {
                    bool sameFilter = ReferenceEquals(Filter, filter);
                    Filter = filter;

                    // This notification is also raised when the same instance is assigned again.
                    // Assigning the same instance raises no change on its own, so the reload is
                    // then started directly.
                    OnPropertyChanged(nameof(Filter));
                    if (sameFilter)
                    {
                        FilterListView();
                    }
                }
            }
        }

        void FilterListView()
        {
            if (Filter is not null)
            {
                // Refresh runs on a worker task and is not awaited, so the caller returns at once;
                // its errors are logged inside Refresh.
                _ = Task.Run(Refresh);
            }
        }
        #endregion

        #region Overrides
        public void Pages_Loaded(object sender, EventArgs e)
        {
            // Fire-and-forget so the loaded event handler does not wait for a possible reload.
            _ = Task.Run(OnLoadedAsync);
        }

        async Task OnLoadedAsync()
        {
            // Reloads only when AppData reports changed data; the flag is cleared and LastRefresh
            // stamped only after that reload finishes, so a page loaded without changes keeps its
            // current list.
            if (AppData.DataChanged)
            {
                await Task.Run(Refresh);
                AppData.DataChanged = false;
                AppData.LastRefresh = DateTime.Now;
            }
            await base.OnLoadedAsync();
        }

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);

                // The first appearance skips loading settings and the reload check; from the
                // second appearance on both run, with the reload in the background.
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
            // IsStartUp is cleared on every appearance, including after an error, so only the very
            // first call takes the startup path.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion

        #region OnPropertyChanged
        partial void OnFilterChanged(FilterCalculation3d value)
        {
            FilterListView();
        }

        partial void OnSelectedCalculationsChanged(ObservableCollection<object>? value)
        {
            if (value is not null)
            {
                // Each selected item is cast to Calculation3dEnhanced and summed; two items
                // costing 2.5 and 4.0 give TotalCosts 6.5, and an empty selection gives 0 for both
                // totals.
                TotalCosts = value.Cast<Calculation3dEnhanced>().Sum(calc => calc.TotalCosts);
                TotalPrintTime = value.Cast<Calculation3dEnhanced>().Sum(calc => calc.TotalPrintTime);
            }
        }

        /// <summary>
        /// The list adds to and removes from the selection, so the totals follow its changes as
        /// well as its replacement.
        /// </summary>
        partial void OnSelectedCalculationsChanged(ObservableCollection<object>? oldValue, ObservableCollection<object> newValue)
        {
            // Unsubscribing the old collection stops it from updating the totals once it has been
            // replaced.
            if (oldValue is not null) oldValue.CollectionChanged -= SelectedCalculations_CollectionChanged;
            if (newValue is not null) newValue.CollectionChanged += SelectedCalculations_CollectionChanged;
        }

        /// <summary>
        /// Any add, remove or reset in the current selection recomputes both totals from the whole
        /// collection.
        /// </summary>
        void SelectedCalculations_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => OnSelectedCalculationsChanged(SelectedCalculations);
        #endregion
    }
}
