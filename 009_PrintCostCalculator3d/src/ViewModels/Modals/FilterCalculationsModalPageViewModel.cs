/*
 * Backs a modal page that edits a filter over 3D print calculations: search text with the
 * properties it searches, chosen printers and materials, and a price range. A filter passed in
 * under the "filter" navigation key is copied into the editable collections by OnFilterChanged and
 * LoadFilterItem. Save writes the edits back into that filter, or into a new one, and returns it
 * to the previous page. When the page appears after startup, OnLoadedAsync either reloads data
 * from the database or takes cached data, then reapplies the filter. The price ceiling is the
 * highest TotalCosts found when the object is built.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using Syncfusion.Maui.Data;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class FilterCalculationsModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region Variables

    [ObservableProperty]
    FilterCalculation3d filter = null;

    [ObservableProperty]
    bool askOnLeaving = true;

    [ObservableProperty]
    string searchText = string.Empty;

    [ObservableProperty]
    ObservableCollection<ListViewFilterProperty> properties = [
        new ListViewFilterProperty() { LocalisedName = Resources.Localization.Strings.Name, Property = PrintCostCalculator3d.Enums.FilterProperty.Name},
        new ListViewFilterProperty() { LocalisedName = Resources.Localization.Strings.Manufacturer, Property = PrintCostCalculator3d.Enums.FilterProperty.Manufacturer},
        ];

    /// <summary>
    /// Upper end of the price range. It stays at 100 when no calculations are available at
    /// construction time, and Save compares PriceMax against it.
    /// </summary>
    [ObservableProperty]
    double highestPrice = 100;

    [ObservableProperty]
    double priceMin;

    [ObservableProperty]
    double priceMax = 100;

    /// <summary>
    /// The subset of Properties that the search text applies to. LoadFilterItem and OnFilterChanged
    /// fill it from Properties.
    /// </summary>
    [ObservableProperty]
    ObservableCollection<ListViewFilterProperty> searchedProperties = [];

    [ObservableProperty]
    ObservableCollection<TelmeNia.Print3d.SQLite.Printer3d> selectedPrinters = [];

    [ObservableProperty]
    ObservableCollection<TelmeNia.Print3d.SQLite.Material3d> selectedMaterials = [];

    [ObservableProperty]
    ObservableCollection<TelmeNia.Print3d.SQLite.Calculation3dEnhanced> collection = [];

    [ObservableProperty]
    bool hasFilter = false;

    #endregion

    #region Constructor
    public FilterCalculationsModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, System.IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;

        LoadSettings();
        // Reads Calculations as they are at construction. If there are none, HighestPrice and
        // PriceMax both keep 100.
        GetHighestCalculationPrice();
    }
    #endregion

    #region QueryAttributes
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("filter", out object value) && value is FilterCalculation3d filterItem)
        {
            Filter = filterItem;
            // The generated setter raises no notification when the same filter instance is
            // assigned again. This call makes sure bindings are notified anyway.
            OnPropertyChanged(nameof(Filter));
        }
    }
    #endregion

    #region Commands

    [RelayCommand]
    Task GoBack()
        => Back();
    [RelayCommand]
    async Task Save()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // A new filter is created when none was passed in. Either way, IsActive is set true
            // before the filter is returned.
            var filter = Filter ?? new FilterCalculation3d()
            {
                Identifier = PrintCostCalculator3d.Enums.FilterIdentifier.Calculation,
                IsActive = false,
            };
            filter.SearchText = SearchText;
            // Selected properties are stored only when there is search text. If text is present
            // but no property is selected, the filter keeps whatever list it already had.
            if (!string.IsNullOrEmpty(SearchText))
            {
                if (SearchedProperties is not null && SearchedProperties.Count > 0)
                    filter.SearchedPropertiesList = [.. SearchedProperties];
            }
            else filter.SearchedPropertiesList = [];
            if (SelectedPrinters is not null && SelectedPrinters.Count > 0)
                filter.Printers = [.. SelectedPrinters];
            else filter.Printers = [];

            if (SelectedMaterials is not null && SelectedMaterials.Count > 0)
                filter.Materials = [.. SelectedMaterials];
            else filter.Materials = [];

            // A zero minimum or a maximum at HighestPrice counts as the full range, so the bound
            // is stored as 0, which is treated as unset.
            if (PriceMin > 0)
                filter.PriceMin = PriceMin;
            else filter.PriceMin = 0;
            // Example: with HighestPrice 250, a PriceMax of 180 is stored as 180, while a PriceMax
            // of 250 is stored as 0.
            if (PriceMax < HighestPrice)
                filter.PriceMax = PriceMax;
            else filter.PriceMax = 0;

            filter.IsActive = true;
            // The receiving page has to read the "filter-calculations" key to get the edited
            // filter.
            await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>()
            {
                { "filter-calculations", filter },
            });
        }
        catch (Exception exc)
        {
            PrintCostCalculator3d.Models.EventLogger.EventManager.Instance.LogError(exc);
        }
        // This runs after the catch as well, so the busy state is cleared even when saving fails.
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);

            // The three loads run at the same time. Awaiting WhenAll rethrows the first failure,
            // which is then logged.
            List<Task> tasks =
            [
                LoadManufacturersFromDatabase(),
                LoadPrintersFromDatabase(),
                LoadMaterialsFromDatabase(),
            ];
            await Task.WhenAll(tasks);
        }
        catch (Exception exc)
        {
            PrintCostCalculator3d.Models.EventLogger.EventManager.Instance.LogError(exc);
        }
        // Busy and refreshing flags are reset on the dispatcher whether or not the loads
        // succeeded.
        await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }
    #endregion
    #region Methods
    void GetHighestCalculationPrice()
    {
        try
        {
            // Example: totals 12.5, 40 and 7 sort to 7, 12.5, 40. HighestPrice becomes 40, and
            // PriceMax starts at 40 so the whole range is selected.
            List<double> prices = [.. Calculations.Select(calc => calc.TotalCosts)];
            if (prices is not null && prices.Count > 0)
            {
                prices.Sort((a, b) => a.CompareTo(b));
                HighestPrice = prices[prices.Count - 1];
                PriceMax = HighestPrice;
            }
        }
        catch (Exception exc)
        {
            PrintCostCalculator3d.Models.EventLogger.EventManager.Instance.LogError(exc);
        }
    }

    void LoadFilterItem()
    {
        try
        {
            // Clearing first keeps repeated loads from adding the same items twice.
            this.SearchedProperties.Clear();
            this.SelectedMaterials.Clear();
            this.SelectedPrinters.Clear();
            if (Filter is not null)
            {
                this.SearchText = Filter.SearchText;
                if (!string.IsNullOrEmpty(SearchText))
                {
                    // With search text, only the properties stored in the filter are selected.
                    // Without it, every property is selected.
                    Properties.Where(Filter.SearchedPropertiesList.Contains).ForEach(this.SearchedProperties.Add);
                }
                else
                {
                    Properties.ForEach(this.SearchedProperties.Add);
                }
                Materials.Where(Filter.Materials.Contains).ForEach(this.SelectedMaterials.Add);
                Printers.Where(Filter.Printers.Contains).ForEach(this.SelectedPrinters.Add);
                // A stored bound of 0 means unset, so the current PriceMin or PriceMax is left as
                // it is.
                if (Filter.PriceMin > 0)
                    this.PriceMin = Filter.PriceMin;
                if (Filter.PriceMax > 0)
                    this.PriceMax = Filter.PriceMax;
            }
            else
            {
                Properties.ForEach(this.SearchedProperties.Add);
            }
        }
        catch (Exception exc)
        {
            PrintCostCalculator3d.Models.EventLogger.EventManager.Instance.LogError(exc);
        }
    }
    /// <summary>
    /// Runs OnLoadedAsync on the thread pool without awaiting it. Errors are logged inside that
    /// method.
    /// </summary>
    public void Pages_Loaded(object sender, EventArgs e) => Task.Run(OnLoadedAsync);

    async Task OnLoadedAsync()
    {
        try
        {
            // When app data has changed, the database is reloaded and the change flag is cleared.
            // Otherwise the cached instance data is applied on the dispatcher.
            if (PrintCostCalculator3d.Models.Singleton.AppData.DataChanged)
            {
                await Task.Run(Refresh);
                PrintCostCalculator3d.Models.Singleton.AppData.LastRefresh = DateTime.Now;
                PrintCostCalculator3d.Models.Singleton.AppData.DataChanged = false;
            }
            else
            {
                await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(UpdateFromInstanceData);
            }
            // The filter is applied after data loading so that Materials and Printers hold the
            // items it is matched against.
            if (HasFilter)
            {
                await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(LoadFilterItem);
            }
        }
        catch (Exception exc)
        {
            PrintCostCalculator3d.Models.EventLogger.EventManager.Instance.LogError(exc, showAlert: true);
        }
    }
    /// <summary>
    /// Hides the base method and calls it first. On the first appearance IsStartUp is still true,
    /// so nothing is reloaded. The dispatched block then clears IsStartUp, so later appearances
    /// reload settings and data.
    /// </summary>
    public new void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            if (!IsStartUp)
            {
                LoadSettings();

                Task.Run(OnLoadedAsync);
            }
        }
        catch (Exception exc)
        {
            PrintCostCalculator3d.Models.EventLogger.EventManager.Instance.LogError(exc);
        }
        TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        });
    }

    /// <summary>
    /// Runs whenever Filter changes value. A null filter selects every property for search. While
    /// IsLoading is set, copying is skipped, and OnLoadedAsync reapplies the filter later if
    /// HasFilter is true.
    /// </summary>
    partial void OnFilterChanged(FilterCalculation3d value)
    {
        HasFilter = value is not null;
        if (HasFilter is false)
        {
            Properties.ForEach(this.SearchedProperties.Add);
            return;
        }
        if (!IsLoading)
        {
            LoadFilterItem();
        }
    }
    #endregion
}
