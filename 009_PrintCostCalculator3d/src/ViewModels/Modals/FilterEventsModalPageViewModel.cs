/*
 * Backs a modal page for editing an event search filter. A FilterEvent arrives through query
 * attributes, and its search text and chosen properties are copied into bindable state. Save
 * writes that state back into a filter and navigates back with it. Changing Filter triggers
 * OnFilterChanged, which either selects all properties or reloads them from the filter. Page
 * loading runs on a background task, and the collection changes are dispatched to the UI thread.
 */
using PrintCostCalculator3d.Models.Singleton;
using TelmeNia.Shared.Core.Dispatch;
using Syncfusion.Maui.Data;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class FilterEventsModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties
        /// <summary>
        /// Setting this rechecks RefreshCommand, so the command stays disabled while a refresh is
        /// running.
        /// </summary>
        [ObservableProperty][NotifyCanExecuteChangedFor(nameof(RefreshCommand))] bool isRefreshing = false;
        [ObservableProperty] bool hasChanges = false;
        [ObservableProperty] bool isEdit = false;
        [ObservableProperty] bool askOnLeaving = true;
        [ObservableProperty] bool hasFilter;
        [ObservableProperty] string searchText = string.Empty;
        [ObservableProperty] bool filterCurrentPath = true;
        [ObservableProperty] Models.Filtering.Custom.FilterEvent filter;
        /// <summary>
        /// Only the Name property is offered, and SearchedProperties is always filled from this
        /// pool.
        /// </summary>
        [ObservableProperty] ObservableCollection<Models.Filtering.ListViewFilterProperty> properties = new ObservableCollection<Models.Filtering.ListViewFilterProperty>() 
        {
            new Models.Filtering.ListViewFilterProperty()
            {
                LocalisedName = Resources.Localization.Strings.Name,
                Property = Enums.FilterProperty.Name
            },
        };
        /// <summary>
        /// Holds the properties the search text applies to, and is copied into the filter on Save.
        /// </summary>
        [ObservableProperty] ObservableCollection<Models.Filtering.ListViewFilterProperty> searchedProperties = new ObservableCollection<Models.Filtering.ListViewFilterProperty>() { };

        #endregion

        #region Constructor
        public FilterEventsModalPageViewModel(
            Microsoft.Maui.Dispatching.IDispatcher dispatcher,
            IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            LoadSettings();
        }
        #endregion

        #region Methods
        void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;
            IsDemoModeOn = Models.Settings.SettingsApp.DemoMode_Enabled;
            ShowWikiUris = Models.Settings.SettingsApp.General_ShowWikiUris;
            ShowTitleInBar = Models.Settings.SettingsApp.General_ShowTitlesInBar;
            IsLoading = false;
        }

        /// <summary>
        /// Prevents a second Refresh from starting while one is in progress.
        /// </summary>
        bool RefreshCommand_CanExcecute() => !IsRefreshing;
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await Task.Delay(10);
            }
            catch (Exception ex)
            {
                EventLogger.EventManager.Instance.LogError(ex);
            }
            // Runs after the try block even when it threw, so the busy state and IsRefreshing are
            // always reset on the dispatcher.
            await Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            },
            false
            );

        }

        [RelayCommand]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // When no filter was passed in, a new inactive Events filter is built so that Save
                // still returns one.
                var filter = Filter ?? new Models.Filtering.Custom.FilterEvent()
                {
                    Identifier = Enums.FilterIdentifier.Events,
                    IsActive = false
                };
                filter.SearchText = SearchText;
                // With search text, the list is replaced only when SearchedProperties has entries,
                // otherwise the filter keeps its earlier list. With empty text the list is
                // cleared.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    if (SearchedProperties != null && SearchedProperties.Count > 0)
                    {
                        filter.SearchedPropertiesList = SearchedProperties.ToList();
                    }
                }
                else
                {
                    filter.SearchedPropertiesList = [];
                }
                // The filter is marked active even when the search text is empty.
                filter.IsActive = true;
                // The calling page receives the filter under the key filter-events.
                await Shared.Core.NavigationManager.ShellNavigator.Instance.GoBackAsync(
                    new Dictionary<string, object>
                    {
                        { "filter-events", filter }
                    });
            }
            catch (Exception ex)
            {
                EventLogger.EventManager.Instance.LogError(ex);
            }
            // Runs even after an exception, so the page is not left busy.
            await SetBusyAsync(false, Dispatcher);
        }

        void LoadFilterItem()
        {
            try
            {
                // Clearing first keeps repeated calls from adding the same property twice.
                SearchedProperties.Clear();
                if (Filter != null)
                {
                    SearchText = Filter.SearchText;
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        // With search text, only the pool entries found in the filter's saved list
                        // are selected. The Contains call uses that list's equality for
                        // ListViewFilterProperty.
                        Properties.Where(Filter.SearchedPropertiesList.Contains).ForEach(SearchedProperties.Add);
                    }
                    else
                    {
                        // Empty search text means every property in the pool is selected.
                        Properties.ForEach(SearchedProperties.Add);
                    }
                }
                else
                {
                    Properties.ForEach(SearchedProperties.Add);
                }
            }
            catch (Exception ex)
            {
                EventLogger.EventManager.Instance.LogError(ex);
            }
        }

        #region Events
        public void Pages_Loaded(object sender, EventArgs e)
        {
            // The task is not awaited, and OnLoadedAsync catches and logs its own exceptions.
            _ = Task.Run(OnLoadedAsync);
        }

        async Task OnLoadedAsync()
        {
            try
            {
                // When shared data changed, a full Refresh runs and then the flag and timestamp
                // are reset. Otherwise only the instance data is updated, on the dispatcher.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.DataChanged = false;
                    AppData.LastRefresh = DateTime.Now;
                }
                else
                {
                    await Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(UpdateFromInstanceData, false);
                }

                if (HasFilter)
                {
                    // Dispatched because LoadFilterItem changes bound collections.
                    await Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(LoadFilterItem, false);
                }
            }
            catch (Exception ex)
            {
                EventLogger.EventManager.Instance.LogError(ex, showAlert: true);
            }
        }

        public new void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // On the first appearance this is skipped because the constructor already loaded
                // settings. Later appearances reload both settings and data.
                if (!IsStartUp)
                {
                    LoadSettings();
                    _ = Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception ex)
            {
                EventLogger.EventManager.Instance.LogError(ex);
            }
            // Clears IsStartUp after the first appearance, so later appearances take the reload
            // path.
            Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            }, false);
        }
        #endregion
        #endregion

        #region Overrides
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("filter", out object obj) && obj is Models.Filtering.Custom.FilterEvent fItem)
            {
                Filter = fItem;
                // Raises the change notification even when the same instance is assigned again,
                // where the generated setter raises nothing. OnFilterChanged does not run in that
                // case.
                OnPropertyChanged(nameof(Filter));
            }
        }

        partial void OnFilterChanged(Models.Filtering.Custom.FilterEvent value)
        {
            HasFilter = value != null;
            if (!HasFilter)
            {
                // Without a filter, every pool property becomes searched.
                Properties.ForEach(SearchedProperties.Add);
            }
            else
            {
                // While loading is in progress the reload is skipped. OnLoadedAsync calls
                // LoadFilterItem afterwards whenever HasFilter is set.
                if (!IsLoading)
                {
                    LoadFilterItem();
                }
            }
        }
        #endregion
    }
}
