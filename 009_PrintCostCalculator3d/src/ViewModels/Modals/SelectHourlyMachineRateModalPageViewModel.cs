/*
 * Backs a modal page where the user picks one hourly machine rate and returns it to the calling
 * page. A filter passed in through Shell navigation replaces Filter, and every change to Filter
 * starts a background Refresh that reloads the rates through LoadHourlyMachineRatesFromDatabase.
 * Busy state and IsRefreshing are set inside try blocks and cleared afterwards on the dispatcher,
 * so a failed load still unlocks the page. Choosing an item navigates back and hands the selection
 * to the previous page under the "hourlymachinerate" key.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using Syncfusion.Maui.DataSource;
using System.Collections;

namespace PrintCostCalculator3d.ViewModels.Modals;

public partial class SelectHourlyMachineRateModalPageViewModel : AppViewModel, IQueryAttributable
{
    #region ApplyQueryAttributes
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Any other value under "filter-hmrs", or a missing key, leaves the current filter in
        // place.
        if (query.TryGetValue("filter-hmrs", out object? obj) && obj is Models.Filtering.Custom.FilterMachineHourlyRate CollectionFilter)
        {
            // Assigning Filter runs OnFilterChanged, which starts a reload, but only when the new
            // filter differs from the current one.
            Filter = CollectionFilter;
            OnPropertyChanged(nameof(Filter));
        }
    }
    #endregion

    #region Properties

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    bool isRefreshing = false;

    [ObservableProperty]
    Models.Filtering.Custom.FilterMachineHourlyRate filter = new()
    {
        Identifier = Enums.FilterIdentifier.MachineHourlyRate
    };

    /// <summary>
    /// Changing the selection re-evaluates whether UseSelectedItem may run.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
    TelmeNia.Print3d.SQLite.HourlyMachineRate? selectedHourlyMachineRate;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(UseSelectedItemCommand))]
    IList selectedList = new ArrayList();

    [ObservableProperty]
    Enums.FilterIdentifier filterIdentifier = Enums.FilterIdentifier.Printer;

    /// <summary>
    /// Starts descending by Name, so the first ExecuteSort switches the list to ascending.
    /// </summary>
    [ObservableProperty]
    SortDescriptor defaultSortDescriptor = new()
    {
        Direction = ListSortDirection.Descending,
        PropertyName = nameof(TelmeNia.Print3d.SQLite.HourlyMachineRate.Name)
    };
    #endregion

    #region Constructor
    public SelectHourlyMachineRateModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;

    }
    #endregion

    #region Commands

    #region UseSelectedItem
    bool UseSelectedItemCommand_CanExcecute()
    {
        return SelectedHourlyMachineRate is not null;
    }

    [RelayCommand(CanExecute = nameof(UseSelectedItemCommand_CanExcecute))]
    Task UseSelectedItem()
    {
        // Repeats the CanExecute check for direct calls; with nothing selected the page closes
        // without passing any data back.
        if (SelectedHourlyMachineRate is null)
            return Shared.Core.NavigationManager.ShellNavigator.Instance.GoBackAsync();
        return Shared.Core.NavigationManager.ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object>
        {
            { "hourlymachinerate", SelectedHourlyMachineRate},
        });
    }
    #endregion

    #region Refresh
    bool RefreshCommand_CanExcecute()
    {
        return !IsRefreshing;
    }

    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            await LoadHourlyMachineRatesFromDatabase();
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        // Runs after the try/catch, so a failed load still clears the busy state, and setting
        // IsRefreshing to false re-enables RefreshCommand.
        await Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        }, false);
    }
    #endregion

    #region ClearFilter
    [RelayCommand]
    void ClearFilter()
    {
        try
        {
            Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(true);
                // A new instance is assigned rather than the old one reset, so the property change
                // fires and OnFilterChanged reloads the list without filtering.
                Filter = new()
                {
                    Identifier = Enums.FilterIdentifier.MachineHourlyRate,
                    IsActive = false,
                };
            }, false);
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        SetBusy(false, Dispatcher);
    }
    #endregion

    #region SortCommand
    [RelayCommand]
    void ExecuteSort()
    {
        try
        {
            SetBusy(true, Dispatcher);
            bool IsAcending = false;
            if(DefaultSortDescriptor is not null)
            {
                // A missing descriptor counts as not ascending, so the toggle below produces
                // Ascending.
                IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
            }
            Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() => 
            {
                // Flips the direction by building a new descriptor, so bound views see a property
                // change. For example, Descending (IsAcending false) becomes Ascending, and
                // Ascending becomes Descending.
                DefaultSortDescriptor = new()
                {
                    PropertyName = nameof(TelmeNia.Print3d.SQLite.HourlyMachineRate.Name),
                    Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending
                };
            }, false);
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        SetBusy(false, Dispatcher);
    }
    #endregion

    #endregion

    #region Functions
    void FilterListView()
    {
        // Keeps Filter non-null by replacing null with an inactive MachineHourlyRate filter.
        if (Filter is null)
        {
            Filter = new()
            {
                Identifier = Enums.FilterIdentifier.MachineHourlyRate,
                IsActive = false
            };
        }
        // Runs on the thread pool without awaiting, and Refresh logs its own errors.
        _ = Task.Run(Refresh); // Forget refresh
    }
    #endregion

    #region EventHandlers
    public void Pages_Loaded(object? sender, EventArgs e)
    {
        _ = Task.Run(OnLoadedAsync);
    }

    async Task OnLoadedAsync()
    {
        // We need a patch here, since ShellNavigation won't update the page on return
        try
        {
            // Reloads only when AppData.DataChanged is set, then clears it so later loads skip the
            // database until the flag is set again.
            if (Models.Singleton.AppData.DataChanged)
            {
                await Task.Run(Refresh);
                Models.Singleton.AppData.LastRefresh = DateTime.Now;
                Models.Singleton.AppData.DataChanged = false;
            }
            await base.OnLoadedAsync();
        }
        catch (Exception ex)
        {
            // Passes true to LogError, unlike the other handlers in this class.
            EventManager.Instance.LogError(ex, true);
        }

    }
    #endregion

    #region Overrides

    #region OnAppearing
    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            // The first appearance skips loading settings and data, and every later appearance
            // reloads settings and checks for changed data.
            if (!IsStartUp)
            {
                LoadSettings();
                _ = Task.Run(OnLoadedAsync);
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
        {
            // Cleared on the dispatcher after the try/catch, so even a failed first appearance
            // counts as startup done.
            IsStartUp = false;
            SetBusy(false);
        }, false);
    }

    #endregion

    #region OnFilterChanged
    partial void OnFilterChanged(Models.Filtering.Custom.FilterMachineHourlyRate value)
    {
        FilterListView();
    }
    #endregion

    #endregion
}
