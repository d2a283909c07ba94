/*
 * A view model for a page that lists 3D print servers, with filter, sort and delete-selection
 * commands. Settings are loaded in the constructor and again on every refresh, and OnDataChanged
 * points back to Refresh. Any new Filter value starts a background refresh. Busy state is set
 * before each command's work and reset afterwards. Page load either runs a full refresh, when
 * AppData.DataChanged is set, or reloads settings, updates from instance data on the UI thread and
 * refreshes AvailableServers. When the page disappears, all of AvailableServers are stopped in the
 * background.
 */
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Print3dServer.Core.Models;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels;

public partial class Print3dServersPageViewModel : AppViewModel, IQueryAttributable
{
    #region QueryAttributes

    /// <summary>
    /// A FilterPrintServer passed under this query key replaces Filter, and the generated
    /// OnFilterChanged hook then starts a refresh.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("filter-printservers", out object filter))
        {
            if (filter is FilterPrintServer printServerFilter)
            {
                Filter = printServerFilter;
                OnPropertyChanged(nameof(Filter));
            }
        }
        if (query.TryGetValue("filter-printservers", out object client))
        {
            if (client is IPrint3dServerClient serverClient)
            {
                SelectedClient = serverClient;
                OnPropertyChanged(nameof(SelectedClient));
            }
        }
    }

    #endregion

    #region Properties

    #region ExecuteCommands

    # region Refresh
    /// <summary>
    /// While true, RefreshCommand cannot execute, so repeated refresh gestures cannot start
    /// overlapping refreshes; Refresh sets it back to false when it finishes.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    public partial bool IsRefreshing { get; set; }

    #endregion
    #endregion

    [ObservableProperty]
    public partial IPrint3dServerClient SelectedClient { get; set; }

    /// <summary>
    /// Generated hook that runs after Filter receives a different value, including the new
    /// instances built by ClearFilter and ApplyQueryAttributes.
    /// </summary>
    partial void OnFilterChanged(FilterPrintServer value)
    {
        FilterListView();
    }

    [ObservableProperty]
    public partial FilterPrintServer Filter { get; set; } = new()
    {
        Identifier = FilterIdentifier.PrintServers
    };

    [ObservableProperty]
    public partial FilterIdentifier FilterIdentifier { get; set; } = FilterIdentifier.Item;

    /// <summary>
    /// Starts as descending by ServerName; ExecuteSort swaps in a new descriptor on Name.
    /// </summary>
    [ObservableProperty]
    public partial Syncfusion.Maui.DataSource.SortDescriptor DefaultSortDescriptor { get; set; } = new()
    {
        Direction = Syncfusion.Maui.DataSource.ListSortDirection.Descending,
        PropertyName = "ServerName",
    };

    #endregion

    #region Constructor

    /// <summary>
    /// LoadSettings runs here so data exists before the first appearance; OnDataChanged lets
    /// holders of that delegate trigger Refresh.
    /// </summary>
    public Print3dServersPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
    {
        Dispatcher = dispatcher;
        Provider = provider;

        LoadSettings();

        OnDataChanged = new Func<Task>(this.Refresh);
    }

    #endregion

    #region Methods

    #region Collection Changed

    private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged("Printers");
    }
    #endregion

    #region RefreshData

    /// <summary>
    /// Keeps RefreshCommand disabled for as long as IsRefreshing is true.
    /// </summary>
    private bool RefreshCommand_CanExcecute() => !this.IsRefreshing;
    [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
    private async Task Refresh()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            LoadSettings();
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        // This runs after the try/catch, so the busy flag and IsRefreshing are reset on the UI
        // thread even when LoadSettings throws.
        await DispatchManager.Instance.DispatchAsync(() =>
        {
            SetBusy(false);
            IsRefreshing = false;
        });
    }
    #endregion

    [RelayCommand]
    private async Task DeleteSelection()
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            if (SelectedItemList?.Count > 0)
            {
                // The selection count is formatted into the message; only an explicit true result
                // continues, and false or null leaves Items untouched.
                bool? result = await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogDeleteItemsHeadline, string.Format(Strings.DialogDeleteItemsFormatedContent, SelectedItemList.Count.ToString()), Strings.Delete, Strings.Close);
                if (result == true)
                {
                    // Works on copies, a list of Items and an ArrayList snapshot of the selection,
                    // so removals never change a collection being iterated; entries that are not
                    // Item3d are skipped.
                    List<Item3d> items = Items.ToList();
                    IList itemList = new ArrayList(SelectedItemList);
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        if (itemList[i] is Item3d item)
                            _ = items.Remove(item);
                    }
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        SelectedPrinterList.Clear();
                        OnPropertyChanged(nameof(SelectedItemList));

                        // A fresh ObservableCollection is assigned to Items, so bindings receive
                        // one replacement instead of a change event for each removal.
                        ObservableCollection<Item3d> newObjects = [];
                        foreach (Item3d item in items)
                        {
                            newObjects.Add(item);
                        }
                        Items = newObjects;
                    });
                }
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        // Reached after both success and a logged exception, so busy is always cleared.
        await base.SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    private async Task ShowActionSheet(object parameter)
    {
        try
        {
            await SetBusyAsync(true, Dispatcher);
            // The action sheet is shown only when the tapped parameter is an Item3d.
            if (parameter is Item3d)
            {
                _ = await ShellNavigator.Instance.DisplayActionSheetAsync(Strings.Actions, Strings.Cancel, null, Strings.ShowPrinterStates);
            }
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        await base.SetBusyAsync(false, Dispatcher);
    }

    [RelayCommand]
    private void ClearFilter()
    {
        try
        {
            DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(true);
                // A new instance is assigned on the UI thread; because it differs from the old
                // value, OnFilterChanged fires and a refresh follows.
                Filter = new()
                {
                    Identifier = FilterIdentifier.PrintServers,
                    IsActive = false,
                };
            });
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        SetBusy(false, Dispatcher);
    }

    [RelayCommand]
    private void ExecuteSort()
    {
        try
        {
            SetBusy(true, Dispatcher);

            // Flips the direction: a current Ascending becomes Descending, and anything else
            // becomes Ascending, including Descending or a null descriptor. With the default
            // descending descriptor, the first call sorts Name ascending.
            bool IsAcending = false;
            if (DefaultSortDescriptor != null)
            {
                IsAcending = DefaultSortDescriptor.Direction == Syncfusion.Maui.DataSource.ListSortDirection.Ascending;
            }

            DispatchManager.Instance.Dispatch(() =>
            {
                DefaultSortDescriptor = new()
                {
                    PropertyName = nameof(Item3d.Name),
                    Direction = IsAcending ? Syncfusion.Maui.DataSource.ListSortDirection.Descending : Syncfusion.Maui.DataSource.ListSortDirection.Ascending,
                };
            });
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
        SetBusy(false, Dispatcher);
    }

    private void FilterListView()
    {
        // A null Filter is replaced with an inactive default, so Refresh and the bindings always
        // have a filter object.
        if (Filter == null)
        {
            Filter = new FilterPrintServer()
            {
                Identifier = FilterIdentifier.PrintServers,
                IsActive = false,
            };
        }

        // Refresh runs on the thread pool without being awaited, so the filter setter returns
        // immediately.
        _ = Task.Run(this.Refresh);
    }

    public void Pages_Loaded(object sender, EventArgs e)
    {
        _ = Task.Run(this.OnLoadedAsync);
    }

    private async Task OnLoadedAsync()
    {
        try
        {
            // When data changed elsewhere, a full refresh runs, then the flag is cleared and the
            // refresh time is recorded. Otherwise settings are reloaded, instance data is applied
            // on the UI thread, and the servers in AvailableServers are refreshed.
            if (AppData.DataChanged)
            {
                await Task.Run(this.Refresh);
                AppData.DataChanged = false;
                AppData.LastRefresh = DateTime.Now;
            }
            else
            {
                LoadSettings();

                await DispatchManager.Instance.DispatchAsync(UpdateFromInstanceData);
                await RefreshAllServersAsync(AvailableServers);
            }
            await base.OnLoadedAsync();
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex);
        }
    }

    public void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            SetBusy(true, Dispatcher);
            // While IsStartUp is true, the reload is skipped. After that, each appearance reloads
            // settings and starts OnLoadedAsync in the background.
            if (!IsStartUp)
            {
                LoadSettings();
                _ = Task.Run(this.OnLoadedAsync);
            }

            // The startup flags are cleared on the UI thread, so later appearances take the reload
            // path.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartingUp = false;
                IsStartUp = false;
            });
        }
        catch (Exception ex)
        {
            EventManager.Instance.LogError(ex, true);
        }
        SetBusy(false, Dispatcher);
    }

    public void OnDisappearing()
    {
        base.OnDisappearing();
        // Servers are stopped without awaiting, so OnDisappearing returns before they finish
        // stopping.
        _ = Task.Run(async () =>
        {
            await StopAllServersAsync(AvailableServers);
        });
    }

    #endregion
}
