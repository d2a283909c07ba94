/*
 * Edits the search filter for the print-server list in a modal page and hands the result back to
 * the calling page. An incoming filter arrives through the "filter" query attribute, and its
 * change handler copies the filter's search text, properties and targets into the editable
 * collections. Save does the reverse: it builds or updates a filter from those collections and
 * returns it under the "filter-printservers" key. Page load and appearance refresh or redraw the
 * data first and reapply the filter afterwards, because target matching depends on the loaded
 * server targets.
 */
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Views;
using Syncfusion.Maui.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class FilterPrint3dServesModalPageViewModel : AppViewModel, IQueryAttributable
    {
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Values under the "filter" key that are not a FilterPrintServer are ignored, and
            // Filter keeps its current value.
            if (query.TryGetValue("filter", out object f))
            {
                if (f is FilterPrintServer flt)
                {
                    Filter = flt;
                    // The generated setter does nothing when the same instance is assigned again,
                    // so this extra notification refreshes bindings even then. OnFilterChanged
                    // does not run in that case.
                    OnPropertyChanged(nameof(Filter));
                }
            }
        }

        #region Properties
        [ObservableProperty]
        public partial FilterPrintServer? Filter { get; set; } = default;

        /// <summary>
        /// With no filter, every searchable property is appended to the selection. With a filter,
        /// its values are loaded unless loading is flagged; in that case OnLoadedAsync calls
        /// LoadFilterItem once the lists are ready.
        /// </summary>
        partial void OnFilterChanged(FilterPrintServer? value)
        {
            HasFilter = value != null;
            if (!HasFilter)
            {
                foreach (ListViewFilterProperty property in Properties)
                {
                    SearchedProperties.Add(property);
                }
                return;
            }
            if (!IsLoading)
                LoadFilterItem();
        }

        /// <summary>
        /// While a refresh runs, RefreshCommand is disabled, so a second pull-to-refresh cannot
        /// start another one.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        public partial bool IsRefreshing { get; set; } = false;
        [ObservableProperty]
        public partial bool HasChanges { get; set; } = false;
        [ObservableProperty]
        public partial bool IsEdit { get; set; } = false;
        [ObservableProperty]
        public partial bool AskOnLeaving { get; set; } = true;

        [ObservableProperty]
        public partial bool HasFilter { get; set; } = false;
        [ObservableProperty]
        public partial string SearchText { get; set; } = string.Empty;
        [ObservableProperty]
        public partial bool FilterCurrentPath { get; set; } = true;


        /// <summary>
        /// These are the properties the search text can be matched against. SearchedProperties
        /// holds the chosen subset.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<ListViewFilterProperty> Properties { get; set; } = new()
        {
            new()
            {
                LocalisedName = Strings.Name,
                Property = Enums.FilterProperty.Name,
            },
            new()
            {
                LocalisedName = Strings.Address, Property = Enums.FilterProperty.Address,
            },
        };
        [ObservableProperty]
        public partial ObservableCollection<ListViewFilterProperty> SearchedProperties { get; set; } = [];

        [ObservableProperty]
        public partial ObservableCollection<Print3dServerTarget> SearchedTargets { get; set; } = [];

        #endregion

        #region Constructor
        public FilterPrint3dServesModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            LoadSettings();
        }
        #endregion

        #region Commands
        private bool RefreshCommand_CanExcecute()
        {
            return !IsRefreshing;
        }

        /// <summary>
        /// The refresh only toggles the busy state around a short delay. The final reset runs on
        /// the UI thread even if an exception was logged.
        /// </summary>
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await Task.Delay(10);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        [RelayCommand]
        private async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Without an incoming filter, a new inactive print-server filter is created.
                // Either way it is marked active before it is returned.
                var filter = Filter ?? new FilterPrintServer()
                {
                    Identifier = Enums.FilterIdentifier.PrintServers,
                    IsActive = false
                };
                filter.SearchText = SearchText;
                // Example: with search text "abc" and no properties ticked, the filter keeps its
                // previous property list. With empty text, the list is cleared.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    if (SearchedProperties != null && SearchedProperties.Count > 0)
                    {
                        // The spread copies the items into a new list, so later edits to the
                        // page's collections do not change the returned filter.
                        filter.SearchedPropertiesList = [.. SearchedProperties];
                    }
                }
                else
                {
                    filter.SearchedPropertiesList = [];
                }
                // An empty target selection is stored as an empty list rather than left unchanged.
                if (SearchedTargets != null && SearchedTargets.Count > 0)
                {
                    filter.Targets = [.. SearchedTargets];
                }
                else
                {
                    filter.Targets = [];
                }
                filter.IsActive = true;
                // The result goes back under a key that differs from the incoming "filter" key.
                // The caller must read "filter-printservers".
                await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>() {
                    { "filter-printservers", filter },
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // The busy state is cleared even when saving or navigation threw.
            await SetBusyAsync(false, Dispatcher);
        }

        #endregion

        #region Data loading
        private void LoadFilterItem()
        {
            try
            {
                // Both selections are cleared first, so repeated loads do not add duplicates.
                SearchedProperties.Clear();
                SearchedTargets.Clear();
                if (Filter != null)
                {
                    SearchText = Filter.SearchText;
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        // Only properties that the filter lists are selected. Example: a filter
                        // listing just Address selects one of the two entries.
                        Properties
                            .Where(Filter.SearchedPropertiesList.Contains)?
                            .ForEach(SearchedProperties.Add);
                    }
                    else
                    {
                        // Empty search text means every property is selected.
                        Properties?.ForEach(SearchedProperties.Add);
                    }

                    // Only targets that are both loaded and in the filter are selected. Filter
                    // targets missing from PrintServerTargets are dropped.
                    PrintServerTargets
                    .Where(Filter.Targets.Contains)?
                    .ForEach(SearchedTargets.Add);
                }
                else
                {
                    Properties?.ForEach(SearchedProperties.Add);
                    PrintServerTargets?.ForEach(SearchedTargets.Add);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }


        public void Pages_Loaded(object? sender, EventArgs e)
        {
            // This is fire-and-forget. OnLoadedAsync catches and logs its own exceptions.
            Task.Run(OnLoadedAsync);
        }

        private async Task OnLoadedAsync()
        {
            try
            {
                // Check if data got updated
                if (AppData.DataChanged)
                {
                    // Data got changed but not fetched from servers yet, so fetch data now! (for the first load of the page) - Filter can not be set yet!
                    await Task.Run(Refresh);
                    // The flag is reset only after the refresh. Later loads then just redraw from
                    // instance data until the data changes again.
                    AppData.DataChanged = false;
                    AppData.LastRefresh = DateTime.Now;
                }
                else
                {
                    // Data did not got updated, but the UI options changed. So just update the view
                    await DispatchManager.Instance.DispatchAsync(UpdateFromInstanceData);
                }

                // The filter is reapplied last, on the UI thread, because LoadFilterItem reads
                // PrintServerTargets.
                if (HasFilter)
                {
                    // Filtering has been applied. This has to be done after all the different lists are loaded, since there is a dependency on them
                    await DispatchManager.Instance.DispatchAsync(LoadFilterItem);
                }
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
                // On the first appearance settings are not reloaded here, because the constructor
                // already loaded them.
                if (!IsStartUp)
                {
                    LoadSettings();
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // This runs on the UI thread whether or not an exception was logged. After the first
            // appearance, IsStartUp is false, so later appearances reload settings and data.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }

        #endregion
    }
}
