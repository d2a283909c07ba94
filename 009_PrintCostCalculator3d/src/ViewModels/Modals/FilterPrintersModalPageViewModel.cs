using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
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
#if WINDOWS
    [WinRT.GeneratedBindableCustomProperty]
#endif
    public partial class FilterPrintersModalPageViewModel : AppViewModel, IQueryAttributable
    {

        #region Properties
        [ObservableProperty]
        public partial FilterPrinter3d? Filter { get; set; }
        /// <summary>
        /// A null filter means "search everything", so every field is marked as searched. While
        /// loading, OnLoadedAsync loads the filter after the lists are ready.
        /// </summary>
        partial void OnFilterChanged(FilterPrinter3d? value)
        {
            HasFilter = value is not null;
            if (!HasFilter)
            {
                Properties.ForEach(SearchedProperties.Add);
                return;
            }
            if (!IsLoading)
            {
                LoadFilterItem();
            }
        }
        [ObservableProperty]
        public partial bool AskOnLeaving { get; set; } = true;

        [ObservableProperty]
        public partial bool HasFilter { get; set; }

        [ObservableProperty]
        public partial string SearchText { get; set; } = string.Empty;
        [ObservableProperty]
        public partial ObservableCollection<ListViewFilterProperty> Properties { get; set; } = new()
        {
            new(){ LocalisedName = Strings.Name, Property = FilterProperty.Name },
            new(){ LocalisedName = Strings.Manufacturer, Property = FilterProperty.Manufacturer },
        };

        [ObservableProperty]
        public partial ObservableCollection<ListViewFilterProperty> SearchedProperties { get; set; } = [];

        [ObservableProperty]
        public partial ObservableCollection<TelmeNia.Print3d.SQLite.Manufacturer> SelectedManufacturers { get; set; } = [];

        [ObservableProperty]
        public partial ObservableCollection<TelmeNia.Print3d.Core.Enums.Printer3dType> SelectedTypes { get; set; } = [];

        [ObservableProperty]
        public partial ObservableCollection<TelmeNia.Print3d.Core.Enums.Material3dFamily> SelectedFamilies { get; set; } = [];
        #endregion
        #region Constructor

        public FilterPrintersModalPageViewModel(IDispatcher? dispatcher, IServiceProvider? provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();
        }

        #endregion

        #region Methods
        [RelayCommand]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await LoadManufacturersFromDatabase();

            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false, null);
            }
            // Busy and refresh flags are reset on the dispatcher even when loading fails.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);

        }
        [RelayCommand]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // A new filter stays inactive until every field below is copied.
                var filter = Filter ?? new()
                {
                    Identifier = FilterIdentifier.Printer,
                    IsActive = false
                };
                filter.SearchText = SearchText;
                // Searched fields are kept only with search text. If there is text but no field is
                // checked, the previous field list is left unchanged.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    if (SearchedProperties is not null && SearchedProperties.Count > 0)
                        filter.SearchedPropertiesList = [.. SearchedProperties];
                }
                else filter.SearchedPropertiesList = new();

                // The spread copies into new lists, so later edits to the selections do not change
                // the returned filter.
                if (SelectedManufacturers is not null && SelectedManufacturers.Count > 0)
                    filter.Manufacturers = [.. SelectedManufacturers];
                else filter.Manufacturers = [];

                if (SelectedFamilies is not null && SelectedFamilies.Count > 0)
                    filter.Families = [.. SelectedFamilies];
                else filter.Families = [];

                if (SelectedTypes is not null && SelectedTypes.Count > 0)
                    filter.Types = [.. SelectedTypes];
                else filter.Types = [];

                // The filter is marked active only after all fields are copied; if the copying
                // throws, IsActive is not set here.
                filter.IsActive = true;

                await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>() { {
                            "filter-printers", filter
                        } }).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false, null);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        void LoadFilterItem()
        {
            try
            {
                // Clearing first keeps repeated loads from adding duplicates.
                SearchedProperties.Clear();
                SelectedManufacturers.Clear();
                SelectedFamilies.Clear();
                SelectedTypes.Clear();
                if (Filter is not null)
                {
                    SearchText = Filter.SearchText;
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        Properties
                            .Where(Filter.SearchedPropertiesList.Contains)
                            .ForEach(SearchedProperties.Add);
                    }
                    else
                    {
                        Properties.ForEach(SearchedProperties.Add);
                    }
                    // Saved selections are matched against the currently loaded lists, so entries
                    // that are no longer loaded are dropped.
                    Manufacturers.Where(Filter.Manufacturers.Contains).ForEach(SelectedManufacturers.Add);
                    SelectedManufacturer = SelectedManufacturers.FirstOrDefault();
                    MaterialFamilies.Where(Filter.Families.Contains).ForEach(SelectedFamilies.Add);
                    PrinterTypes.Where(Filter.Types.Contains).ForEach(SelectedTypes.Add);
                }
                else
                {
                    // With no filter, every option starts selected.
                    Properties.ForEach(SearchedProperties.Add);
                    Manufacturers.ForEach(SelectedManufacturers.Add);
                    MaterialFamilies.ForEach(SelectedFamilies.Add);
                    PrinterTypes.ForEach(SelectedTypes.Add);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false, null);
            }
        }

        public new void Pages_Loaded(object? sender, EventArgs e)
        {
            // Loading runs off the UI thread and is not awaited.
            Task.Run(OnLoadedAsync);

        }
        private async Task OnLoadedAsync()
        {
            try
            {
                // The database is reloaded only after a data change; otherwise the cached instance
                // data is used.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                else
                    await DispatchManager.Instance.DispatchAsync(UpdateFromInstanceData, false);
                // The filter is applied after the lists are loaded, so its Contains checks run
                // against current items. It runs on the dispatcher because it changes bound
                // collections.
                if (HasFilter)
                {
                    await DispatchManager.Instance.DispatchAsync(LoadFilterItem, false);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, true);
            }
        }

        public new void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // The first appearance skips this reload. IsStartUp is cleared afterwards, so
                // later appearances reload settings and data.
                if (!IsStartUp)
                {
                    LoadSettings();
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false, null);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            }, false);
        }
        #endregion

        /// <summary>
        /// Reads the "filter" key, while Save returns under "filter-printers"; the calling page
        /// must use the matching keys.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("filter", out var filterObj) && filterObj is FilterPrinter3d printer)
            {
                Filter = printer;
                // The generated setter raises no notification and skips OnFilterChanged when the
                // same instance is assigned again, so bindings are told directly.
                OnPropertyChanged(nameof(Filter));
            }
        }
    }
}
