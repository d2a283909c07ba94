/*
 * Edits a machine-hourly-rate filter in a modal page. An incoming filter from the navigation query
 * is copied into editable search text, chosen search properties and chosen printers. Save writes
 * these back into a filter marked active and returns it to the previous page. Loading runs on a
 * background task started from OnAppearing or Pages_Loaded. It reloads printers from the database
 * when app data changed, otherwise from instance data, and then reapplies the filter on the
 * dispatcher. Assigning Filter runs OnFilterChanged, which updates HasFilter and refills the
 * selections.
 */
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources;
using Syncfusion.Maui.Data;
using System.Collections.ObjectModel;
using DispatcherExtensions = TelmeNia.Shared.Core.Dispatch.DispatchManager;
using PrintCostCalculator3d.Enums;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class FilterMachineHourlyRatesModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties
        [ObservableProperty]
        bool askOnLeaving = true;

        /// <summary>
        /// Assigning a different value runs OnFilterChanged, so every assignment also rebuilds the
        /// selection collections.
        /// </summary>
        [ObservableProperty]
        public partial FilterMachineHourlyRate? Filter { get; set; }

        [ObservableProperty]
        bool hasFilter;

        [ObservableProperty]
        string searchText = string.Empty;

        /// <summary>
        /// The two fields a search can target; SearchedProperties holds the chosen subset of these
        /// same instances.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<ListViewFilterProperty> properties = new() {
            new(){ LocalisedName = Resources.Localization.Strings.Name, Property = FilterProperty.Name },
            new(){ LocalisedName = Resources.Localization.Strings.Manufacturer, Property = FilterProperty.Manufacturer },
        };

        [ObservableProperty]
        ObservableCollection<ListViewFilterProperty> searchedProperties = new();

        [ObservableProperty]
        ObservableCollection<TelmeNia.Print3d.SQLite.Printer3d> selectedPrinters = new();
        #endregion

        #region Activation
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Only a FilterMachineHourlyRate stored under the key "filter" is taken; any other
            // value leaves Filter unchanged.
            if (query.TryGetValue("filter", out var value) && value is FilterMachineHourlyRate item)
            {
                Filter = item;
                // The generated setter notifies only when the value differs, so this raises the
                // notification even when the same instance arrives again.
                OnPropertyChanged(nameof(Filter));
            }
        }
        #endregion

        #region Constructor
        public FilterMachineHourlyRatesModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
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
                await SetBusyAsync(true, Dispatcher);

                // With no incoming filter, a new one is created inactive and only switched on
                // after all fields are filled.
                var filter = Filter ?? new() { Identifier = FilterIdentifier.MachineHourlyRate, IsActive = false, };

                filter.SearchText = SearchText;
                // Empty search text clears the property list. Non-empty text with no chosen
                // properties keeps whatever list the filter already had.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    if (SearchedProperties != null && SearchedProperties.Count > 0)
                    {
                        filter.SearchedPropertiesList = SearchedProperties.ToList();
                    }
                }
                else
                {
                    filter.SearchedPropertiesList = new List<ListViewFilterProperty>();
                }
                // An empty printer selection is stored as an empty list, not null.
                if (SelectedPrinters != null && SelectedPrinters.Count > 0)
                {
                    filter.Printers = SelectedPrinters.ToList();
                }
                else
                {
                    filter.Printers = new List<TelmeNia.Print3d.SQLite.Printer3d>();
                }
                filter.IsActive = true;
                // This assignment runs OnFilterChanged, which reloads the selections from the
                // filter just built.
                Filter = filter;

                // The result goes back under "filter-hmrs", a different key from the incoming
                // "filter".
                await ShellNavigator.Instance.GoBackAsync(new()
                {
                    { "filter-hmrs", Filter },
                });
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Placed after the try/catch so the busy state is cleared even when saving or
            // navigation throws.
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await LoadPrintersFromDatabase();
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }

            // Runs on the dispatcher after loading, whether it failed or not.
            await DispatcherExtensions.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }
        #endregion

        #region Methods
        void LoadFilterItem()
        {
            try
            {
                // Cleared first so repeated loads do not add entries twice.
                SearchedProperties.Clear();
                SelectedPrinters.Clear();

                if (Filter != null)
                {
                    SearchText = Filter.SearchText;

                    if(!string.IsNullOrEmpty(SearchText))
                    {
                        // For example, a stored list holding only Manufacturer leaves just
                        // Manufacturer selected.
                        Properties
                        .Where(Filter.SearchedPropertiesList.Contains)
                        .ForEach(SearchedProperties.Add);
                    }
                    else
                    {
                        // Empty search text selects every property.
                        Properties
                        .ForEach(SearchedProperties.Add);
                    }

                    // Only printers from the current list that also appear in the filter are
                    // selected.
                    Printers
                        .Where(Filter.Printers.Contains)
                        .ForEach(SelectedPrinters.Add);
                }
                else
                {
                    // Without a filter, every property and every printer starts selected.
                    Properties.ForEach(SearchedProperties.Add);
                    Printers.ForEach(SelectedPrinters.Add);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }
        #endregion

        #region Events
        public void Pages_Loaded(object? sender, EventArgs e)
        {
            // Not awaited; OnLoadedAsync catches and logs its own exceptions.
            Task.Run(OnLoadedAsync);
        }

        private async Task OnLoadedAsync()
        {
            try
            {
                // A changed-data flag triggers a full database reload; the flag is reset and the
                // refresh time recorded only after that reload.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                else
                {
                    await DispatcherExtensions.Instance.DispatchAsync(UpdateFromInstanceData);
                }
                // Runs after the printers are loaded, because LoadFilterItem matches the filter
                // against Printers.
                if (HasFilter)
                {
                    await DispatcherExtensions.Instance.DispatchAsync(LoadFilterItem);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex, showAlert: true);
            }
        }

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // On the first appearance loading is skipped here, and only the start-up flag and
                // busy state are reset.
                if (!IsStartUp)
                {
                    LoadSettings();
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Runs even after an exception, so the busy state never stays set.
            DispatcherExtensions.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }

        partial void OnFilterChanged(FilterMachineHourlyRate? value)
        {
            // A null filter adds all properties as searched; otherwise the selections are rebuilt
            // from the filter.
            HasFilter = value is not null;
            if (!HasFilter)
            {
                Properties
                .ForEach(SearchedProperties.Add);
            }
            else
            {
                LoadFilterItem();
            }
        }
        #endregion
    }
}
