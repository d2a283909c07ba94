/*
 * Backs a modal page for editing an item filter: the search text, the properties that text is
 * matched against, and the manufacturers to include. An incoming filter sets Filter, and the
 * generated OnFilterChanged hook then fills the selection collections from it. On load or on
 * appearing, manufacturers are reloaded from the database when AppData.DataChanged is set,
 * otherwise they are taken from instance data, and after that any filter is applied again. Save
 * writes the selections into the filter, or into a new one, marks it active and returns it to the
 * previous page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using System.Collections.ObjectModel;
using System.Linq;
using Syncfusion.Maui.Data;

namespace PrintCostCalculator3d.ViewModels.Modals;


public partial class FilterItemsModalPageViewModel : AppViewModel, IQueryAttributable {

    [ObservableProperty] bool askOnLeaving = true;
    [ObservableProperty] bool hasFilter;

    [ObservableProperty]
    FilterItem3d? filter;

    [ObservableProperty]
    string searchText = string.Empty;

    /// <summary>
    /// Full list of properties offered for searching, of which SearchedProperties holds the chosen
    /// subset; only Name is offered at present.
    /// </summary>
    [ObservableProperty]
    ObservableCollection<ListViewFilterProperty> properties = [
        new() { LocalisedName = Resources.Localization.Strings.Name, Property = Enums.FilterProperty.Name },
        ];

    [ObservableProperty]
    ObservableCollection<ListViewFilterProperty> searchedProperties = [];

    [ObservableProperty]
    ObservableCollection<TelmeNia.Print3d.SQLite.Manufacturer> selectedManufacturers = [];

    #region Constructor
    public FilterItemsModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider)
        : base(dispatcher, provider) {
        Dispatcher = dispatcher;
        Provider = provider;
        LoadSettings();
    }
    #endregion

    #region ApplyQueryAttributes
    /// <summary>
    /// Only a FilterItem3d under the "filter" key is accepted; any other value leaves Filter
    /// unchanged. Change notification is raised again so that bindings refresh even when the same
    /// instance is assigned.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query) {
        if (query.TryGetValue("filter", out object? value) &&
            value is FilterItem3d feedback
            ) {
            Filter = feedback;
            OnPropertyChanged(nameof(Filter));
        }
    }
    #endregion

    #region Commands
    [RelayCommand]
    private async Task Refresh() {
        try {
            await SetBusyAsync(true, Dispatcher);
            await LoadManufacturersFromDatabase();
        }
        catch (Exception exc) {
            EventManager.Instance.LogError(exc);
        }
        // Because this runs outside the try, the busy state and IsRefreshing are reset even when
        // loading fails.
        await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() => {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    [RelayCommand]
    private async Task Save() {
        try {
            await SetBusyAsync(true, Dispatcher);
            // With no incoming filter, a new item filter is created; it is marked active further
            // down.
            var filter = Filter ?? new() {
                Identifier = Enums.FilterIdentifier.Item,
                IsActive = false,
            };
            filter.SearchText = SearchText;
            // Searched properties are replaced only when there is search text and at least one
            // property is selected; with text but no selection, the filter keeps its earlier list.
            if (!string.IsNullOrEmpty(SearchText)) {
                if (SearchedProperties != null && SearchedProperties.Count > 0)
                    filter.SearchedPropertiesList = SearchedProperties.ToList();
            }
            else {
                filter.SearchedPropertiesList = [];
            }

            // An empty manufacturer selection is stored as an empty list, not as null.
            if (SelectedManufacturers != null && SelectedManufacturers.Count > 0)
                filter.Manufacturers = SelectedManufacturers.ToList();
            else
                filter.Manufacturers = [];

            filter.IsActive = true;
            // The edited filter is handed back under the "filter-items" key.
            await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object> {
                {  "filter-items", filter },
            });
        }
        catch (Exception exc) {
            EventManager.Instance.LogError(exc);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    /// <summary>
    /// Both collections are cleared first so that repeated calls do not add duplicates. With a
    /// filter that has search text, only the properties listed in the filter are selected; without
    /// search text, all of them are. Manufacturers are limited to those the filter contains. With
    /// no filter at all, every property and manufacturer is selected.
    /// </summary>
    void LoadFilterItem() {
        try {
            SearchedProperties.Clear();
            SelectedManufacturers.Clear();
            if (Filter != null) {
                SearchText = Filter.SearchText;

                if (!string.IsNullOrEmpty(SearchText)) {
                    Properties.Where(x => Filter.SearchedPropertiesList.Contains(x))
                        .ForEach(x => SearchedProperties.Add(x));
                }
                else {
                    Properties.ForEach(x => SearchedProperties.Add(x));
                }
                Manufacturers.Where(x => Filter.Manufacturers.Contains(x))
                    .ForEach(x => SelectedManufacturers.Add(x));
            }
            else {
                Properties.ForEach(x => SearchedProperties.Add(x));
                Manufacturers.ForEach(x => SelectedManufacturers.Add(x));
            }
        }
        catch (Exception exc) {
            EventManager.Instance.LogError(exc);
        }
    }
    #endregion

    #region OnLoaded
    /// <summary>
    /// Started without waiting for it; OnLoadedAsync catches and logs its own exceptions.
    /// </summary>
    public void Pages_Loaded(object sender, EventArgs e) => _ = Task.Run(OnLoadedAsync);
    async Task OnLoadedAsync() {
        try {
            if (AppData.DataChanged) {
                await Task.Run(Refresh);
                // The flag is cleared and LastRefresh stamped only after the reload has finished.
                AppData.DataChanged = false;
                AppData.LastRefresh = DateTime.Now;
            }
            else {
                await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(UpdateFromInstanceData);
            }
            // Runs after the data load so that manufacturer selections match the current
            // Manufacturers list.
            if (HasFilter)
                await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(LoadFilterItem);
        }
        catch (Exception exc) {
            EventManager.Instance.LogError(exc, true);
        }
    }

    public void OnAppearing() {
        try {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            // On the first appearance IsStartUp is still true, so reloading is skipped; the flag
            // is cleared afterwards on the dispatcher.
            if (!IsStartUp) {
                LoadSettings();
                _ = Task.Run(OnLoadedAsync);
            }
        }
        catch (Exception exc) {
            EventManager.Instance.LogError(exc);
        }
        TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() => {
            IsStartUp = false;
            SetBusy(false);
        });
    }
    #endregion

    /// <summary>
    /// When Filter becomes null, every property is appended to SearchedProperties without clearing
    /// it first.
    /// </summary>
    partial void OnFilterChanged(FilterItem3d? value) {
        HasFilter = value != null;
        if (!HasFilter) {
            Properties.ForEach(x => SearchedProperties.Add(x));
            return;
        }
        LoadFilterItem();
    }
}
