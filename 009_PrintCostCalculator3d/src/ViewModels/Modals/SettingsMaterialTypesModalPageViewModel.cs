/*
 * Backs a modal settings page that lists material types fetched through FirebaseHandler, with a
 * filter and a sort order for that list. Loading runs through Refresh from three paths: a change
 * of Filter, page load when AppData.DataChanged is set, and OnAppearing once IsStartUp is cleared.
 * Refresh publishes one new collection to both DefaultMaterialTypes and MaterialTypes on the
 * dispatcher. The filter is handed to another page by ExecuteFilter under the "filter" key, and
 * ApplyQueryAttributes accepts one under "filter-materialtypes".
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.EventLogger;
using Syncfusion.Maui.DataSource;
using Microsoft.Maui.Dispatching;
using System.Collections.ObjectModel;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Singleton;
using Microsoft.Maui.Controls;
using Microsoft.Extensions.DependencyInjection;


namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class SettingsMaterialTypesModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties
        /// <summary>
        /// Any value under the key that is not a FilterFile3d is ignored, and so is a query without
        /// the key, leaving Filter as it was.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("filter-materialtypes", out object? filter))
            {
                if (filter is FilterFile3d f)
                {
                    Filter = f;
                    // The generated setter raises the change only when the value differs, so this
                    // extra notification makes the binding re-read Filter even when the same
                    // instance comes back; it does not re-run OnFilterChanged.
                    OnPropertyChanged(nameof(Filter));
                }
            }

        }

        /// <summary>
        /// Guards RefreshCommand through RefreshCommand_CanExcecute; Refresh clears it on the
        /// dispatcher when it ends, re-enabling the command.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        public partial bool IsRefreshing { get; set; } = false;

        [ObservableProperty]
        public partial FilterFile3d? Filter { get; set; } = null;

        [ObservableProperty]
        public partial Material3dType? SelectedType { get; set; } = null;

        [ObservableProperty]
        public partial FilterIdentifier FilterIdentifier { get; set; } = FilterIdentifier.Files;

        /// <summary>
        /// The starting order is by Family, descending; ExecuteSort replaces it with a Name order
        /// on its first use.
        /// </summary>
        [ObservableProperty]
        public partial SortDescriptor DefaultSortDescriptor { get; set; } = new SortDescriptor()
        {
            Direction = ListSortDirection.Descending,
            PropertyName = "Family",
        };

        #endregion

        #region Constructor
        public SettingsMaterialTypesModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

        #region Commands
        private bool RefreshCommand_CanExcecute()
        {
            return !IsRefreshing;
        }
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync();
                // If the fetch throws, the lists keep their old contents and only the error is
                // logged.
                List<Material3dType> types = await FirebaseHandler.Instance.GetDefaultMaterialTypesAsync("MaterialTypes");

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    ObservableCollection<Material3dType> list = [];
                    foreach (Material3dType type in types)
                    {
                        list.Add(type);
                    }
                    // Both properties get the same collection instance, so a change made through
                    // one is seen through the other.
                    DefaultMaterialTypes = list;
                    MaterialTypes = list;
                }, false);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            // Sits outside the try so busy and refreshing states are cleared whether or not the
            // fetch failed.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);
        }

        [RelayCommand]
        private async Task ExecuteFilter()
        {
            try
            {
                await SetBusyAsync();
                IShellNavigator navigator = ShellNavigator.Instance;
                // A missing filter is replaced by a fresh one tagged FilterIdentifier.Files, so
                // the target page always receives a filter object.
                await navigator.GoToAsync("FilterMaterialsModalPage", new Dictionary<string, object>()
                {
                    {"filter", Filter ?? new FilterFile3d(){ Identifier = FilterIdentifier.Files} },
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            await SetBusyAsync(false);
        }

        [RelayCommand]
        private void ClearFilter()
        {
            try
            {
                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(true);
                    // Setting null triggers OnFilterChanged, whose FilterListView puts a new empty
                    // FilterFile3d in place and starts Refresh, so the cleared state ends as an
                    // empty filter rather than null.
                    Filter = null;
                }, false);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            SetBusy(false);
        }

        [RelayCommand]
        private void ExecuteSort()
        {
            try
            {
                SetBusy();

                // The next direction is the opposite of the current one: starting from the default
                // Descending, the first call gives Name ascending, the second Name descending.
                bool IsAcending = false;
                if (DefaultSortDescriptor is not null)
                    IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;

                // A new SortDescriptor instance is assigned rather than editing the old one, so
                // the property change is raised for the bound list.
                DispatchManager.Instance.Dispatch(() =>
                {
                    // Sort the list by name from A-Z or Z-A
                    DefaultSortDescriptor = new SortDescriptor()
                    {
                        PropertyName = "Name",
                        Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending
                    };
                }, false);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            SetBusy(false);
        }
        #endregion

        #region Methods
        void FilterListView()
        {
            // initialize filter
            if (Filter is null)
                Filter = new FilterFile3d();

            // Refresh is started without awaiting so the property setter that led here returns at
            // once; its errors are caught inside Refresh.
            _ = Task.Run(Refresh);
        }
        #endregion

        #region Events
        /// <summary>
        /// Runs only when the generated setter sees a different value, including the re-entrant set
        /// made by FilterListView when Filter was null.
        /// </summary>
        partial void OnFilterChanged(FilterFile3d? value)
        {
            FilterListView();
        }

        public void Pages_Loaded(object sender, System.EventArgs e)
        {
            _ = Task.Run(OnLoadedAsync);
        }
        private async Task OnLoadedAsync()
        {
            try
            {
                // Refresh is awaited before LastRefresh is stamped and DataChanged is cleared;
                // since Refresh catches its own errors, a failed fetch still clears the flag.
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
                SetBusy(true);
                // When IsStartUp is still set, settings are not reloaded here and loading is left
                // to Pages_Loaded; the dispatched block below clears IsStartUp after each call.
                if (!IsStartUp)
                {
                    LoadSettings();
                    _ = Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            // Runs after the try so the busy state set above is always cleared, even when
            // LoadSettings throws.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            }, false);
        }
        #endregion
    }
}
