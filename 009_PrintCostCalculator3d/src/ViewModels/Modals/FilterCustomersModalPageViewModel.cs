/*
 * Edits a customer filter in a modal page. Properties, CustomerTypes and Handlers hold every
 * option, and the matching Searched collections hold the current selection. A FilterCustomer
 * arrives through query attributes, and setting Filter seeds the selections from it through
 * OnFilterChanged and LoadFilterItem; with no filter, every option is selected. On load or
 * appearing, OnLoadedAsync refreshes data when AppData.DataChanged is set and then reloads the
 * selections if a filter exists. Save copies the selections into a filter and navigates back,
 * passing it under "filter-customers".
 */
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Views;
using Syncfusion.Maui.Data;
using Syncfusion.Maui.ListView;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class FilterCustomersModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region Properties
    /// <summary>
    /// Assigning a value runs OnFilterChanged, which sets HasFilter and may rebuild the selections.
    /// </summary>
    [ObservableProperty]
    public partial FilterCustomer? Filter { get; set; }

    [ObservableProperty]
    public partial bool AskOnLeaving { get; set; } = true;

    /// <summary>
    /// Set only in OnFilterChanged, and checked by OnLoadedAsync before it reloads the selections.
    /// </summary>
    [ObservableProperty]
    public partial bool HasFilter { get; set; }

    // Search
    [ObservableProperty]
    public partial string SearchText { get; set; } = string.Empty;
    #endregion

    #region Collections
    /// <summary>
    /// LoadFilterItem selects from this list with Contains against the filter's stored lists, so
    /// whether an item matches depends on how ListViewFilterProperty defines equality.
    /// </summary>
    [ObservableProperty]
    public partial ObservableCollection<ListViewFilterProperty> Properties { get; set; } = new ObservableCollection<ListViewFilterProperty>()
    {
        new()
        {
            LocalisedName = Strings.Name,
            Property = FilterProperty.Name,
        },
        new()
        {
            LocalisedName = Strings.Address,
            Property = FilterProperty.Address,
        },
        new()
        {
            LocalisedName = Strings.ZipCode,
            Property = FilterProperty.ZipCode,
        },
        new()
        {
            LocalisedName = Strings.City,
            Property = FilterProperty.City,
        },
        new()
        {
            LocalisedName = Strings.CountryCode,
            Property = FilterProperty.Country,
        },
        new()
        {
            LocalisedName = Strings.PhoneNumber,
            Property = FilterProperty.Phone,
        },
        new()
        {
            LocalisedName = Strings.Email,
            Property = FilterProperty.Email,
        },
    };

    [ObservableProperty]
    public partial ObservableCollection<ListViewFilterProperty> CustomerTypes { get; set; } = new ObservableCollection<ListViewFilterProperty>()
    {
        new()
        {
            LocalisedName = Strings.Person,
            Property = FilterProperty.Person,
        },
        new()
        {
            LocalisedName = Strings.Company,
            Property = FilterProperty.Company,
        },
    };

    [ObservableProperty]
    public partial ObservableCollection<ListViewFilterProperty> Handlers { get; set; } = new ObservableCollection<ListViewFilterProperty>()
    {
        new()
        {
            LocalisedName = Strings.Manuel,
            Property = FilterProperty.HandlerDefault,
        },
        new()
        {
            LocalisedName = Strings.LexOffice,
            Property = FilterProperty.LexOffice,
        },
        new()
        {
            LocalisedName = Strings.SevDesk,
            Property = FilterProperty.SevDesk,
        },
    };

    /// <summary>
    /// Current selection of searchable fields, copied into the filter on Save and refilled from
    /// Properties by LoadFilterItem.
    /// </summary>
    [ObservableProperty]
    public partial ObservableCollection<ListViewFilterProperty> SearchedProperties { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<ListViewFilterProperty> SearchedCustomerTypes { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<ListViewFilterProperty> SearchedHandlers { get; set; } = [];
    #endregion
    public FilterCustomersModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
    }

    [RelayCommand]
    private async Task Save()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // With no incoming filter, a new customer filter is created and stays inactive until
            // every list is filled in.
            var filter = Filter ?? new()
            {
                Identifier = FilterIdentifier.Customer,
                IsActive = false,
            };
            filter.SearchText = SearchText;
            // With search text and an empty selection, the field list is left as it was. For
            // example, a passed filter that held Name and City keeps those two fields. Empty
            // search text always clears the list.
            if (!string.IsNullOrEmpty(SearchText))
            {
                if (SearchedProperties != null && SearchedProperties.Count > 0)
                    filter.SearchedPropertiesList = SearchedProperties.ToList();
            }
            else
                filter.SearchedPropertiesList = [];
            // An empty selection yields an empty list rather than a missing one.
            if (SearchedCustomerTypes != null && SearchedCustomerTypes.Count > 0)
                filter.CustomerTypePropertiesList = SearchedCustomerTypes.ToList();
            else
                filter.CustomerTypePropertiesList = [];
            if (SearchedHandlers != null && SearchedHandlers.Count > 0)
                filter.HandlerPropertiesList = SearchedHandlers.ToList();
            else
                filter.HandlerPropertiesList = [];

            // The filter is marked active only after every list has been assigned, even if it
            // already existed.
            filter.IsActive = true;
            // The caller receives the filter under the key "filter-customers", which differs from
            // the "filter" key read in ApplyQueryAttributes.
            await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>()
                {
                    { "filter-customers", filter },
                });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // Runs after the try block, so the busy state clears even when saving fails and is logged.
        await SetBusyAsync(false, Dispatcher);
    }
    [RelayCommand]
    private async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            await LoadCustomersFromDatabase();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
        // Busy state and IsRefreshing are reset on the dispatcher whether or not loading threw.
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }
    private void LoadFilterItem()
    {
        try
        {
            // Clearing first keeps repeated calls from adding the same items twice.
            SearchedProperties.Clear();
            SearchedCustomerTypes.Clear();
            SearchedHandlers.Clear();
            if (Filter != null)
            {
                SearchText = Filter.SearchText;
                // For example, search text "Berlin" with only City stored selects just City, while
                // empty text selects every field.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    // Only search in searched fields
                    Properties.Where(x => Filter.SearchedPropertiesList.Contains(x)).ForEach(SearchedProperties.Add);
                }
                else
                    // Search in all fields
                    Properties.ForEach(SearchedProperties.Add);
                CustomerTypes.Where(x => Filter.CustomerTypePropertiesList.Contains(x)).ForEach(SearchedCustomerTypes.Add);
                Handlers.Where(x => Filter.HandlerPropertiesList.Contains(x)).ForEach(SearchedHandlers.Add);
            }
            else
            {
                // Without a filter, every option in all three groups starts out selected.
                Properties.ForEach(SearchedProperties.Add);
                CustomerTypes.ForEach(SearchedCustomerTypes.Add);
                Handlers.ForEach(SearchedHandlers.Add);
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc);
        }
    }
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Only a FilterCustomer under "filter" is taken, and any other value under that key is
        // ignored.
        if (query.TryGetValue("filter", out var filter) && filter is FilterCustomer f)
        {
            Filter = f;
            // Raises the change notification a second time, beyond the one the generated setter
            // raises.
            OnPropertyChanged(nameof(Filter));
        }
    }
    // Mehtods
    public void Pages_Loaded(object? sender, EventArgs e)
    {
        // Started without awaiting, and OnLoadedAsync catches and logs its own exceptions.
        _ = Task.Run(OnLoadedAsync);
    }
    private async Task OnLoadedAsync()
    {
        try
        {
            // When data has changed, it reloads from the database and records the refresh time;
            // otherwise it updates from the instance data on the dispatcher.
            if (AppData.DataChanged)
            {
                await Task.Run(Refresh);
                AppData.LastRefresh = DateTime.Now;
                AppData.DataChanged = false;
            }
            else
                await DispatchManager.Instance.DispatchAsync(UpdateFromInstanceData);
            // Selections are rebuilt on the dispatcher after the data step, and only when a filter
            // is set.
            if (HasFilter)
                await DispatchManager.Instance.DispatchAsync(LoadFilterItem);
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, showAlert: true);
        }
    }

    // OnAppear, OnDisappear
    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            // Skipped during startup, and the dispatched block below clears IsStartUp so later
            // appearances load settings and data.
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
        // Queued on the dispatcher, so busy is cleared after any pending UI work and whether or
        // not the try block threw.
        DispatchManager.Instance.Dispatch(() =>
        {
            IsStartUp = false;
            SetBusy(false);
        });
    }

    partial void OnFilterChanged(FilterCustomer? value)
    {
        // A null filter means no filter, so every searchable field is offered again.
        HasFilter = value != null;
        if (!HasFilter)
        {
            // Reset search & filter options
            Properties.ForEach(SearchedProperties.Add);
            return;
        }
        // While IsLoading is set the selections are not rebuilt here, and OnLoadedAsync can
        // rebuild them later because HasFilter is already set.
        if (!IsLoading)
            LoadFilterItem();
    }
}
