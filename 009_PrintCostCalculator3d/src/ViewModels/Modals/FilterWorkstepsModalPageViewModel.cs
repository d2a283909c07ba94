/*
 * Edits a workstep filter in a modal page. An existing FilterWorkstep can arrive through the
 * "filter" query key, and it pre-fills the search text, the searched properties and the selected
 * categories. Save copies those selections into the filter, marks it active and returns it to the
 * previous page. Page loading runs off the UI thread through OnLoadedAsync, which either refreshes
 * the categories from the database or updates from instance data. It then re-applies any filter on
 * the dispatcher so the selections match the loaded categories.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Data;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class FilterWorkstepsModalPageViewModel : AppViewModel, IQueryAttributable
    {

        #region Properties
        [ObservableProperty]
        FilterWorkstep? filter;

        [ObservableProperty]
        bool askOnLeaving = true;

        [ObservableProperty]
        bool hasFilter;

        [ObservableProperty]
        string searchText = string.Empty;

        /// <summary>
        /// The complete set of properties a search can target; here it holds only the Name entry.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<ListViewFilterProperty> properties =
            [
                new ListViewFilterProperty()
                {
                    LocalisedName = Strings.Name,
                    Property = FilterProperty.Name
                },
            ];

        [ObservableProperty]
        ObservableCollection<ListViewFilterProperty> searchedProperties = [];

        [ObservableProperty]
        ObservableCollection<TelmeNia.Print3d.SQLite.WorkstepCategory> selectedWorkstepCategories = [];
        #endregion

        #region Constructor
        public FilterWorkstepsModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
        }
        #endregion

        #region Commands
        [RelayCommand]
        async Task Save()
        {
            try
            {
                await SetBusyAsync();
                // Without an incoming filter, a new inactive workstep filter is created. Otherwise
                // the received Filter instance itself is modified and sent back.
                FilterWorkstep workstepFilter = Filter ?? new FilterWorkstep()
                {
                    Identifier = FilterIdentifier.Workstep,
                    IsActive = false
                };
                workstepFilter.SearchText = SearchText;
                // Searched properties are stored only when there is search text. If there is text
                // but nothing is selected, the filter's existing SearchedPropertiesList is left
                // unchanged.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    if (SearchedProperties != null && SearchedProperties.Count > 0)
                        workstepFilter.SearchedPropertiesList = [.. SearchedProperties];
                }
                else
                    workstepFilter.SearchedPropertiesList = [];

                // An empty or null category selection is saved as an empty list rather than left
                // unchanged.
                if (SelectedWorkstepCategories != null && SelectedWorkstepCategories.Count > 0)
                    workstepFilter.Categories = [.. SelectedWorkstepCategories];
                else
                    workstepFilter.Categories = [];

                // The filter is activated only after every field has been copied, so the page
                // always returns an active filter.
                workstepFilter.IsActive = true;

                // The result uses the key "filter-worksteps", not the "filter" key read in
                // ApplyQueryAttributes, so the receiving page must look it up under this name.
                await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>() { { "filter-worksteps", workstepFilter } });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            // Placed after the try/catch, so the busy state is cleared whether navigation
            // succeeded or threw.
            await SetBusyAsync(false);
        }

        [RelayCommand]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync();
                await LoadWorkstepCategoriesFromDatabase();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            // The busy and refreshing flags are reset on the dispatcher, even after a failed load,
            // so bound UI state changes on the main thread.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clears both selections and rebuilds them. With a filter, only entries contained in the
        /// filter's lists are selected, but every property is selected when there is no search
        /// text. Without a filter, everything is selected.
        /// </summary>
        void LoadFilterItem()
        {
            try
            {
                SearchedProperties.Clear();
                SelectedWorkstepCategories.Clear();

                if (Filter is not null)
                {
                    SearchText = Filter.SearchText;
                    if(SearchText is not null && !string.IsNullOrEmpty(SearchText))
                        Properties.Where(Filter.SearchedPropertiesList.Contains).ForEach(SearchedProperties.Add);
                    else
                        Properties.ForEach(SearchedProperties.Add);

                    // Category membership is tested with Contains against the filter's Categories
                    // list.
                    WorkstepCategories.Where(Filter.Categories.Contains).ForEach(SelectedWorkstepCategories.Add);
                }
                else
                {
                    Properties.ForEach(SearchedProperties.Add);
                    WorkstepCategories.ForEach(SelectedWorkstepCategories.Add);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
        }

        /// <summary>
        /// This method run after the XAML initialization.
        /// </summary>
        public void Pages_Loaded(object sender, EventArgs e)
        {
            // Started on the thread pool without awaiting; errors are logged inside OnLoadedAsync.
            Task.Run(OnLoadedAsync);
        }
        async Task OnLoadedAsync()
        {
            try
            {
                // When the shared data-changed flag is set, a full refresh runs and the time is
                // recorded. Clearing the flag afterwards lets later loads reuse instance data.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                else
                {
                    await DispatchManager.Instance.DispatchAsync(UpdateFromInstanceData);
                }
                
                    // Runs after the data load so that LoadFilterItem matches against the current
                    // WorkstepCategories.
                    if (HasFilter)
                        await DispatchManager.Instance.DispatchAsync(LoadFilterItem);
                
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, true);
            }
        }

        /// <summary>
        /// On the first appearance only the busy flag is toggled, leaving the load to Pages_Loaded.
        /// Later appearances reload settings and start OnLoadedAsync.
        /// </summary>
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy();
                if (!IsStartUp)
                {
                    LoadSettings();
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }

            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion

        #region LifeCycle
        /// <summary>
        /// Generated hook that runs when Filter changes. A null filter marks every property as
        /// searched; otherwise the selections are rebuilt from the new filter.
        /// </summary>
        partial void OnFilterChanged(FilterWorkstep? value)
        {
            HasFilter = value != null;
            if(HasFilter == false)
            {
                Properties.ForEach(SearchedProperties.Add);
            }
            else
            {
                LoadFilterItem();
            }
        }
        #endregion

        #region Query
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Only a FilterWorkstep under "filter" is used; other keys or value types are ignored.
            if (query.TryGetValue("filter", out object? value))
            {
                if(value is FilterWorkstep filter)
                {
                    Filter = filter;
                    // The setter raises a notification only when the value differs, so this extra
                    // call also notifies when the same instance is passed again.
                    OnPropertyChanged(nameof(Filter));
                }
            }
        }
        #endregion
    }
}
