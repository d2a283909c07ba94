/*
 * View model for a modal page that lists materials and returns the one the user picks to the
 * previous page. A filter passed in through navigation is stored in Filter, and every change to
 * Filter starts a background reload from the database through Refresh. The sort command flips the
 * name sort direction, and the clear command swaps in an inactive filter. Loading is skipped
 * unless AppData.DataChanged is set, and that flag is cleared after a reload. Choosing a material
 * navigates back with it under the "material" key.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Platform;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Singleton;
using Syncfusion.Maui.DataSource;
using System.Collections;
using System.Runtime.CompilerServices;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class SelectMaterialModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region QueryAttributes
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {

            // A missing key or a value of another type leaves the current filter unchanged and
            // starts no reload.
            if (query.TryGetValue("filter-materials", out var materialFilter))
            {
                if (materialFilter is Models.Filtering.Custom.FilterMaterial3d filterMaterial)
                {
                    // Assigning a different instance runs OnFilterChanged, which reloads the list;
                    // the explicit notification below also raises PropertyChanged when the same
                    // instance is passed again.
                    Filter = filterMaterial;
                    OnPropertyChanged(nameof(Filter));
                }
            }
        }
        #endregion
        #region Properties

        #region Observables

        #region Boolean
        /// <summary>
        /// Setting this to false at the end of Refresh is what makes RefreshCommand executable
        /// again.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        public partial bool IsRefreshing { get; set; } = false;
        #endregion
        #region Objects
        [ObservableProperty]
        public partial Models.Filtering.Custom.FilterMaterial3d? Filter { get; set; } = new()
        {
            Identifier = FilterIdentifier.Material,
        };

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        public partial Material3d? SelectedMaterial { get; set; } = default;

        /// <summary>
        /// Changes here only re-query UseSelectedItemCommand, whose check looks at SelectedMaterial
        /// alone.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
        public partial IList? SelectedList { get; set; } = new ArrayList();
        #endregion
        #region Strings

        #endregion
        #region Enums
        [ObservableProperty]
        public partial FilterIdentifier FilterIdentifier { get; set; } = FilterIdentifier.Material;
        #endregion
        #region Reactives

        #endregion
        #region Services

        #endregion
        #region Numeric
        #endregion

        #region Syncfusion
        /// <summary>
        /// Starts as a descending sort by Name, so the first ExecuteSort switches it to ascending.
        /// </summary>
        [ObservableProperty]
        public partial SortDescriptor? DefaultSortDescriptor { get; set; } = new()
        {
            Direction = ListSortDirection.Descending,
            PropertyName = nameof(Material3d.Name),
        };
        #endregion

        #endregion

        #endregion

        #region Constructor
        public SelectMaterialModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider)
            : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

        #region Validation

        /// <summary>
        /// Keeps the "use" command disabled until a material is selected.
        /// </summary>
        bool UseSelectedItemCommand_CanExcecute()
        {
            return SelectedMaterial is not null;
        }
        #endregion

        #region Methods

        #region Commands
        [RelayCommand(CanExecute = nameof(UseSelectedItemCommand_CanExcecute))]
        Task UseSelectedItem()
        {
            // Repeats the CanExecute check; with no selection it navigates back without passing a
            // material.
            if (SelectedMaterial is null)
            {
                return ShellNavigator.Instance.GoBackAsync();
            }
            return ShellNavigator
                .Instance
                .GoBackAsync(new Dictionary<string, object>
                {
                    { "material", SelectedMaterial }
                });
        }

        /// <summary>
        /// Stops the refresh command from running again while IsRefreshing is true.
        /// </summary>
        bool RefreshCommand_CanExcecute()
        {
            return !IsRefreshing;
        }
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Any exception is logged rather than rethrown, so a failed load still reaches the
                // reset below.
                await LoadMaterialsFromDatabase();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Busy state and IsRefreshing are reset on the dispatcher whether the load succeeded
            // or not.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        [RelayCommand]
        private void ClearFilter()
        {
            try
            {
                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(true);
                    // Replacing Filter with a new instance raises the change and runs
                    // OnFilterChanged, which reloads the list with no active filter.
                    Filter = new()
                    {
                        Identifier = FilterIdentifier.Material,
                        IsActive = false,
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
        private void ExecuteSort()
        {
            try
            {
                SetBusy(true, Dispatcher);
                bool IsAcending = false;
                if (DefaultSortDescriptor is not null)
                {
                    // Captures the current direction; a null descriptor counts as descending, so
                    // the new sort becomes ascending.
                    IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending ? true : false;
                }
                DispatchManager.Instance.Dispatch(() =>
                {
                    // A new descriptor is assigned rather than editing the old one, so the
                    // property change is raised. Example: Descending gives IsAcending false, which
                    // gives Ascending; Ascending gives Descending.
                    DefaultSortDescriptor = new SortDescriptor()
                    {
                        PropertyName = nameof(Material3d.Name),
                        Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending,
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

        #region Other
        void FilterListView()
        {
            if(Filter is null)
            {
                // A null filter is replaced by an inactive material filter before the reload, and
                // assigning it raises OnFilterChanged again.
                var newFilter = new Models.Filtering.Custom.FilterMaterial3d()
                {
                    Identifier = FilterIdentifier.Material,
                    IsActive = false,
                };
                Filter = newFilter;
            }
            // The reload runs in the background without being awaited; Refresh logs its own
            // errors.
            _ = Task.Run(Refresh);
        }
        #endregion

        #region Event handlers
        public void Pages_Loaded(object sender, EventArgs e)
        {
            _ = Task.Run(OnLoadedAsync);
        }
        async Task OnLoadedAsync()
        {
            try
            {
                // Reloads only when shared data is flagged as changed, then records the time and
                // clears the flag so later loads skip the database until data changes again.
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
                // Unlike the other handlers, a failure here is also shown to the user as an alert.
                EventManager.Instance.LogError(exc, showAlert: true);
            }
        }

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true);
                // The first call, while IsStartUp is still true, loads neither settings nor data;
                // later calls do both.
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
            // IsStartUp is cleared and busy reset on the dispatcher even when the steps above
            // threw.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion
        #region ObserverableEvents
        /// <summary>
        /// Generated hook called when Filter takes a new value; every such change reloads the list.
        /// </summary>
        partial void OnFilterChanged(Models.Filtering.Custom.FilterMaterial3d? value)
        {
            FilterListView();
        }
        #endregion
        #endregion
    }
}
