/*
 * Backs a modal page that edits a material filter. An incoming filter arrives through the
 * navigation query and is spread into observable selections: searched properties, manufacturers,
 * colors and families. Save packs those selections back into a filter and navigates back with it.
 * When the page loads or reappears, OnLoadedAsync runs off the UI thread. It reloads manufacturers
 * when AppData reports changed data, or reuses instance data otherwise, and then replays the
 * filter into the selections on the dispatcher. Assigning Filter triggers OnFilterChanged, which
 * sets HasFilter and reloads the selections unless loading is in progress.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Print3d.SQLite;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Syncfusion.Maui.Data;
using System.Collections.ObjectModel;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class FilterMaterialsModalPageViewModel
        : AppViewModel, IQueryAttributable
    {
        #region Variables
        [ObservableProperty]
        public partial FilterMaterial3d? Filter { get; set; }

        [ObservableProperty]
        public partial bool AskOnLeaving { get; set; } = true;

        [ObservableProperty]
        public partial bool HasFilter { get; set; } = false;

        [ObservableProperty]
        public partial string SearchText { get; set; } = string.Empty;

        /// <summary>
        /// The two fields the search text can target; SearchedProperties is built from these same
        /// instances, both when restoring a filter and when nothing is filtered.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<ListViewFilterProperty> Properties { get; set; } =
            [
                new ListViewFilterProperty(){ LocalisedName = Strings.Name, Property = FilterProperty.Name },
                new ListViewFilterProperty(){ LocalisedName = Strings.Manufacturer, Property = FilterProperty.Manufacturer },

            ];


        /// <summary>
        /// Fixed palette; when a filter is restored, only colors that also appear in this list come
        /// back into SearchedColors.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<Microsoft.Maui.Graphics.Color> AvailableColors { get; set; } =
            [
                Colors.Black,
                Colors.Gray,
                Colors.DarkGray,
                Colors.Blue,
                Colors.Green,
                Colors.Yellow,
                Colors.Red,
                Colors.Pink,
            ];

        /// <summary>
        /// The subset of Properties that the search text applies to; Save stores it in the filter
        /// only when there is search text.
        /// </summary>
        [ObservableProperty]
        public partial ObservableCollection<ListViewFilterProperty> SearchedProperties { get; set; } = [];

        [ObservableProperty]
        public partial ObservableCollection<Microsoft.Maui.Graphics.Color> SearchedColors { get; set; } = [];

        [ObservableProperty]
        public partial ObservableCollection<TelmeNia.Print3d.SQLite.Manufacturer> SelectedManufacturers { get; set; } = [];

        [ObservableProperty]
        public partial ObservableCollection<TelmeNia.Print3d.Core.Enums.Material3dFamily> SelectedFamilies { get; set; } = [];
        #endregion

        #region Constructors

        public FilterMaterialsModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider)
            : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            // Settings load once here, and OnAppearing loads them again on every appearance after
            // the first.
            LoadSettings();
        }
        #endregion

        #region Commands
        [RelayCommand]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // The busy flag is raised before the database read so the page shows activity
                // while manufacturers load.
                await LoadManufacturersFromDatabase();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Runs after the try/catch, so the busy and refreshing flags are cleared on the
            // dispatcher whether the load succeeded or threw.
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

                // Without an existing filter, a new one is created with the Material identifier
                // and stays inactive until it is marked active below.
                var filter = Filter ?? new FilterMaterial3d() { Identifier = FilterIdentifier.Material, IsActive = false };
                filter.SearchText = SearchText;
                // With non-empty search text but no selected properties, the existing filter's
                // property list is left unchanged; empty search text always clears it.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    if (SearchedProperties is not null && SearchedProperties.Count > 0)
                    {
                        // The spread copies the items into a new collection, so later toggles on
                        // the page do not alter the saved filter.
                        filter.SearchedPropertiesList = [.. SearchedProperties];
                    }
                }
                else
                {
                    filter.SearchedPropertiesList = [];
                }
                if (SelectedManufacturers is not null && SelectedManufacturers.Count > 0)
                {
                    filter.Manufacturers = [.. SelectedManufacturers];
                }
                else
                {
                    filter.Manufacturers = [];
                }

                if (SearchedColors is not null && SearchedColors.Count > 0)
                {
                    filter.Colors = [.. SearchedColors];
                }
                else
                {
                    filter.Colors = [];
                }
                if (SelectedFamilies is not null && SelectedFamilies.Count > 0)
                {
                    filter.Families = [.. SelectedFamilies];
                }
                else
                {
                    filter.Families = [];
                }
                // This assignment fires OnFilterChanged, which repopulates the selections from the
                // filter just built unless IsLoading is set.
                Filter = filter;
                Filter.IsActive = true;
                // The filter is handed back under the key "filter-materials", while the incoming
                // filter is read from the key "filter".
                await ShellNavigator.Instance.GoBackAsync(new()
                {
                    { "filter-materials", Filter }
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Placed after the catch so the busy state ends on both success and failure.
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        private void ColorSelectionChanged(object parameter)
        {
            try
            {
                // Acts as a toggle, so tapping Red once adds it and tapping it again removes it;
                // parameters that are not a Color are ignored.
                if (parameter is Microsoft.Maui.Graphics.Color color)
                {
                    if (SearchedColors.Contains(color))
                    {
                        SearchedColors.Remove(color);
                    }
                    else
                    {
                        SearchedColors.Add(color);
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Methods
        void LoadFilterItem()
        {
            try
            {
                #region Cleanup
                // All four selections are emptied first so that repeated loads replace the entries
                // instead of appending duplicates.
                SearchedProperties.Clear();
                SelectedManufacturers.Clear();
                SearchedColors.Clear();
                SelectedFamilies.Clear();
                #endregion
                #region Load
                if (Filter is not null)
                {
                    SearchText = Filter.SearchText;
                    // Empty search text restores every property as searched, which matches how
                    // Save clears the list for empty text.
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        Properties.Where(Filter.SearchedPropertiesList.Contains).ForEach(SearchedProperties.Add);
                    }
                    else
                    {
                        Properties.ForEach(SearchedProperties.Add);
                    }
                    // Only manufacturers present in the currently loaded Manufacturers list are
                    // restored, so saved entries missing from that list are dropped.
                    Manufacturers.Where(Filter.Manufacturers.Contains).ForEach(SelectedManufacturers.Add);
                    // The first restored manufacturer becomes the single selection, or null when
                    // none matched.
                    SelectedManufacturer = SelectedManufacturers.FirstOrDefault();
                    AvailableColors.Where(Filter.Colors.Contains).ForEach(SearchedColors.Add);
                    MaterialFamilies.Where(Filter.Families.Contains).ForEach(SelectedFamilies.Add);
                }
                else
                {
                    // With no filter, every option is selected, which represents the unfiltered
                    // state.
                    Properties.ForEach(SearchedProperties.Add);
                    Manufacturers.ForEach(SelectedManufacturers.Add);
                    AvailableColors.ForEach(SearchedColors.Add);
                    MaterialFamilies.ForEach(SelectedFamilies.Add);
                }
                #endregion
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        public void Pages_Loaded(object sender, EventArgs e)
        {
            // Fire-and-forget; exceptions are caught and logged inside OnLoadedAsync.
            _ = Task.Run(OnLoadedAsync);
        }

        private async Task OnLoadedAsync()
        {
            try
            {
                // When the data has changed, manufacturers are reloaded from the database, the
                // refresh time is recorded and the flag is reset; otherwise the cached instance
                // data is reused.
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
                // The filter is replayed only after the lists are loaded, so the intersections in
                // LoadFilterItem see current manufacturers and families.
                if (HasFilter)
                {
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
                // The first appearance skips reloading; each later appearance reloads settings and
                // runs the load path again.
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
            // IsStartUp is cleared on the dispatcher after the first appearance, together with the
            // busy flag.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }

        #endregion

        #region PropertyChanged

        partial void OnFilterChanged(FilterMaterial3d? value)
        {
            // A null filter appends every property to SearchedProperties and returns without
            // loading any other selections.
            HasFilter = value is not null;
            if (!HasFilter)
            {
                Properties.ForEach(SearchedProperties.Add);
                return;
            }
            // While loading, the reload is skipped; OnLoadedAsync replays the filter afterwards
            // when HasFilter is true.
            if (!IsLoading)
            {
                LoadFilterItem();
            }
        }

        partial void OnSearchedColorsChanged(ObservableCollection<Microsoft.Maui.Graphics.Color> value)
        {

        }
        #endregion

        #region QueryAttributes
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Only a FilterMaterial3d under the "filter" key is applied, and any other value or a
            // missing key leaves the current filter unchanged.
            if (query.TryGetValue("filter", out var queryValue))
            {
                if (queryValue is FilterMaterial3d filter)
                {
                    Filter = filter;
                    OnPropertyChanged(nameof(Filter));
                }
            }
        }
        #endregion
    }
}
