using System.Linq.Expressions;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.DataSource.Extensions;

namespace PrintCostCalculator3d.ViewModels;
#if WINDOWS
[WinRT.GeneratedBindableCustomProperty]
#endif
public partial class PrinterPageViewModel : AppViewModel, IQueryAttributable
{
    /// <summary>
    /// Routes the base class's data-changed notification to Refresh, so a change reported there
    /// reloads the printer list.
    /// </summary>
    public PrinterPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;
        OnDataChanged = Refresh;
        
    }

    /// <summary>
    /// Recieves query parameters
    /// </summary>
    /// <param name="query"></param>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Both keys are optional and checked independently. A value of the wrong type is ignored
        // rather than cleared, so the previous Filter or SelectedPrinter stays in place.
        if (query.TryGetValue("filter-printers", out object? filter))
        {
            if (filter is FilterPrinter3d f)
            {
                // Setting Filter runs OnFilterChanged, which starts a background Refresh whenever
                // the new filter is non-null.
                Filter = f;
                OnPropertyChanged(nameof(Filter));
            }
        }
        if (query.TryGetValue("printer", out object? printer))
        {
            if (printer is Printer3d p)
            {
                SelectedPrinter = p;
                OnPropertyChanged(nameof(SelectedPrinter));
            }
        }
    }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    public partial bool IsRefreshing { get; set; }


    [ObservableProperty]
    public partial FilterPrinter3d? Filter { get; set; } = new FilterPrinter3d() {  Identifier = FilterIdentifier.Printer};
    /// <summary>
    /// Every non-null assignment starts a refresh, including the one made by ClearFilter.
    /// </summary>
    partial void OnFilterChanged(FilterPrinter3d? value) => FilterListView();

    [ObservableProperty]
    public partial FilterIdentifier FilterIdentifier { get; set; } = FilterIdentifier.Printer;

    [ObservableProperty]
    public partial SortDescriptor? DefaultSortDescriptor { get; set; } = new SortDescriptor()
    {
        Direction = ListSortDirection.Descending,
        PropertyName = $"Name"
    };

    #region Events

    void Printers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => OnPropertyChanged(nameof(Printers));
    #endregion

    #region Commands 

    /// <summary>
    /// A refresh already in progress blocks another run. IsRefreshing notifies this command so
    /// bound controls re-query it.
    /// </summary>
    bool RefreshCommand_CanExcecute() => !IsRefreshing;

    /// <summary>
    /// Refresh available files
    /// </summary>
    /// <returns></returns>
    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            await LoadPrintersFromDatabase();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false);
        }
        // The busy flag and IsRefreshing are reset on the dispatcher whether loading succeeded or
        // threw. Otherwise the command would stay disabled after a failure.
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }

    [RelayCommand]
    async Task DeleteSelection()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            if (SelectedPrinterList is not null && SelectedPrinterList.Count > 0)
            {
                // The count shown in the dialog is taken before anything is removed. With an empty
                // or null selection nothing is asked and nothing changes.
                bool answer = await ShellNavigator.Instance.DisplayAlertAsync(Resources.Localization.Strings.DialogDeleteItemsHeadline,
                       string.Format(Resources.Localization.Strings.DialogDeleteItemsFormatedContent, SelectedPrinterList.Count.ToString()),
                       Resources.Localization.Strings.Delete, Resources.Localization.Strings.Close);
                if (answer)
                {
                    // Get selected entries
                    var checkedList = Printers.ToList();
                    // The selection is copied first because SelectedPrinterList is cleared later
                    // on the dispatcher while this loop reads it.
                    var selList = new System.Collections.ArrayList(SelectedPrinterList);
                    for (int i = 0; i < selList.Count; i++)
                    {
                        if (selList[i] is Printer3d entry)
                        {
                            checkedList.Remove(entry);
                            // Flagged deleted and saved, as DeleteItem does, so a reload skips it.
                            entry.IsDeleted = true;
                            await DatabaseHandler.Instance.SetPrinterAsync(entry);
                        }
                    }
                    // The clear and the collection swap run together on the dispatcher, so bound
                    // views see the selection emptied and the shorter list at once.
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        SelectedPrinterList.Clear();
                        OnPropertyChanged(nameof(SelectedPrinterList));
                        ObservableCollection<Printer3d> itemsList = [];
                        foreach (Printer3d f in checkedList)
                        {
                            itemsList.Add(f);
                        }
                        Printers = itemsList;
                    });
                }
            }

        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false);
        }
        await SetBusyAsync(false, Dispatcher);

    }

    [RelayCommand]
    async Task ShowActionSheet(object parameter)
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            if (parameter is Printer3d printer)
            {
                // The chosen action is not read, so the sheet currently has no effect beyond being
                // shown.
                await ShellNavigator.Instance.DisplayActionSheetAsync(Resources.Localization.Strings.Actions, Resources.Localization.Strings.Cancel, null,
                       Resources.Localization.Strings.ShowPrinterStates
                   );
            }
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false);
        }
        await SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    void ClearFilter()
    {
        try
        {
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(true);
                // Assigning a fresh inactive filter, rather than changing the old one, raises
                // OnFilterChanged and therefore a refresh.
                Filter = new FilterPrinter3d()
                {
                    Identifier = FilterIdentifier.Printer,
                    IsActive = false
                };
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false);
        }
        SetBusy(false, Dispatcher);
    }
    [RelayCommand]
    void ExecuteSort()
    {
        bool IsAcending;
        try
        {
            SetBusy(true, Dispatcher);
            // A missing descriptor counts as descending, so the first toggle sorts ascending.
            IsAcending = false;
            if (DefaultSortDescriptor is not null)
            {
                IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                // Toggles the sort direction on Name. The descriptor is replaced rather than
                // mutated so that the property change notifies the view.
                DefaultSortDescriptor = new SortDescriptor()
                {
                    PropertyName = $"Name",
                    Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending
                };
            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false);
        }
        SetBusy(false, Dispatcher);
    }
    #endregion

    #region Functions
    void FilterListView()
    {

        if (Filter is not null)
        {
            // Fire-and-forget. Refresh handles its own exceptions and busy state.
            _ = Task.Run(Refresh);
        }

    }
    #endregion


    #region Lifecycle
    public void Pages_Loaded(object sender, EventArgs e)
    {
        _ = Task.Run(OnLoadedAsync);
    }
    async Task OnLoadedAsync()
    {
        try
        {
            // Reloads only when shared data has been flagged as changed. The flag is cleared after
            // the refresh completes, so a failed refresh is logged and the flag is reset anyway.
            if (AppData.DataChanged)
            {
                await Task.Run(Refresh);
                AppData.DataChanged = false;
                AppData.LastRefresh = DateTime.Now;
            }
            await base.OnLoadedAsync();
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, false);
        }
    }

    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            // The first appearance skips loading here. After that, settings are reloaded and the
            // loaded logic runs again on each appearance.
            if (!IsStartUp)
            {
                LoadSettings();
                _ = Task.Run(OnLoadedAsync);
            }
            // The startup flags are cleared on the dispatcher, so only later appearances take the
            // reload path above.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartingUp = false;
                IsStartUp = false;

            });
        }
        catch (Exception exc)
        {
            EventManager.Instance.LogError(exc, true);
        }
        SetBusy(false, Dispatcher);
    }
    #endregion
}
