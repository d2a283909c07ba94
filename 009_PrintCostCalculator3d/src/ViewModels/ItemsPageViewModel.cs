/*
 * Backs a page that lists 3D print items: Refresh loads them from the database under a busy
 * indicator and logs any error instead of throwing. Assigning a new Filter, whether from
 * navigation query attributes or ClearFilter, goes through OnFilterChanged and starts a background
 * Refresh. DeleteSelection marks the selected items deleted, saves them, and swaps in a rebuilt
 * Items collection on the dispatcher. The page lifecycle runs through OnAppearing and
 * OnLoadedAsync, which reload only when AppData.DataChanged is set and skip loading on the first
 * appearance.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.DataSource;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class ItemsPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Methods
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Both keys are optional and checked on their own, so a query may set the filter, the
            // item, both or neither. Setting Filter through its generated setter also runs
            // OnFilterChanged, which queues a Refresh.
            if (query.TryGetValue("filter-items", out var valueFilter)
                && valueFilter is FilterItem3d filter)
            {
                Filter = filter;
                OnPropertyChanged(nameof(Filter));
            }
            if (query.TryGetValue("item", out var value)
                && value is Item3d item)
            {
                SelectedItem = item;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// RefreshCommand is enabled only while this is false, and every change re-evaluates that
        /// because of NotifyCanExecuteChangedFor.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        bool isRefreshing = false;

        [ObservableProperty]
        FilterItem3d? filter = new() { Identifier = FilterIdentifier.Item };

        [ObservableProperty]
        FilterIdentifier filterIdentifier = FilterIdentifier.Item;

        /// <summary>
        /// Items start sorted by Name, descending. ExecuteSort flips the direction by replacing
        /// this descriptor.
        /// </summary>
        [ObservableProperty]
        SortDescriptor? defaultSortDescriptor = new() { Direction = ListSortDirection.Descending, PropertyName = nameof(Item3d.Name) };
        #endregion

        #region Constructor
        public ItemsPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            // Whoever invokes the OnDataChanged delegate gets a full reload through Refresh.
            OnDataChanged = Refresh;
        }
        #endregion

        #region Events

        void Items_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // The notification is for Printers, not Items.
            OnPropertyChanged(nameof(Printers));
        }
        #endregion

        #region Command methods
        bool RefreshCommand_CanExcecute() => !IsRefreshing;

        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await LoadItemsFromDatabase();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Runs after both success and a logged failure, so the busy state and IsRefreshing are
            // always reset and the command becomes usable again.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
                return;
            }, false);
        }

        [RelayCommand]
        async Task DeleteSelection()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // A null or empty selection skips the dialog and changes nothing. Declining the
                // dialog does the same.
                if (SelectedItemList?.Count > 0)
                {
                    if (await ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogDeleteItemsHeadline,
                        string.Format(Strings.DialogDeleteItemsFormatedContent, SelectedItemList.Count.ToString()),
                        Strings.Delete,
                        Strings.Close))
                    {
                        // Works on a copy so the bound Items collection stays untouched until the
                        // rebuilt list replaces it on the dispatcher.
                        List<Item3d> tempList = [.. Items];

                        // Iterates over a snapshot of the selection, so clearing SelectedItemList
                        // later does not affect this loop.
                        IList list = new ArrayList(SelectedItemList);
                        for (int i = 0; i < list.Count; i++)
                        {
                            // Entries that are not Item3d are skipped; Remove drops only the first
                            // equal entry and ignores items that are not in the list. Each removed
                            // item is flagged deleted and saved, as DeleteItem does.
                            if (list[i] is Item3d s)
                            {
                                _ = tempList.Remove(s);
                                s.IsDeleted = true;
                                await DatabaseHandler.Instance.SetItemWithChildrenAsync(s);
                            }
                        }

                        // Example: with 3 items and 2 selected, the dialog shows "2", both are
                        // saved as deleted, and Items becomes a new collection holding the
                        // remaining 1.
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            SelectedItemList.Clear();
                            OnPropertyChanged(nameof(SelectedItemList));

                            ObservableCollection<Item3d> tmpCollection = [];
                            foreach (Item3d newItem in tempList)
                            {
                                tmpCollection.Add(newItem);
                            }
                            Items = tmpCollection;
                            return;
                        }, false);
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher); ;
        }

        [RelayCommand]
        async Task ShowActionSheet(object parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Only Item3d parameters open the sheet. The chosen action is discarded, so no
                // option leads anywhere.
                if (parameter is Item3d)
                {
                    _ = await ShellNavigator.Instance.DisplayActionSheetAsync(
                        Strings.Actions,
                        Strings.Cancel,
                        null,
                        Strings.ShowPrinterStates);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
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
                    // A new instance is assigned, so the property setter sees a change and
                    // OnFilterChanged triggers a Refresh.
                    Filter = new()
                    {
                        Identifier = FilterIdentifier.Item,
                        IsActive = false
                    };
                    return;
                }, false);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }

        [RelayCommand]
        void ExecuteSort()
        {
            try
            {
                SetBusy(true, Dispatcher);

                // A null descriptor counts as not ascending, so the next sort is ascending.
                bool IsAcending = false;
                if (DefaultSortDescriptor != null)
                {
                    IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
                }
                DispatchManager.Instance.Dispatch(() =>
                {
                    // Toggles the direction. Example: Descending gives IsAcending false, so the
                    // new descriptor is Ascending by Name, and the next call returns it to
                    // Descending.
                    DefaultSortDescriptor = new()
                    {
                        PropertyName = nameof(Item3d.Name),
                        Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending,
                    };
                    return;
                }, false);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }
        #endregion

        #region Triggers/ActionsFkt


        partial void OnFilterChanged(FilterItem3d? value)
        {
            // Called by the generated Filter setter whenever the value changes.
            FilterListView();
        }
        #endregion

        #region Methods

        void FilterListView()
        {
            // Setting Filter to null skips the reload. Refresh runs fire-and-forget on the thread
            // pool and logs its own exceptions.
            if (Filter != null)
            {
                _ = Task.Run(Refresh);
            }
        }
        public void Pages_Loaded(object? sender, EventArgs e)
        {
            // Fire-and-forget, so the load event returns at once while loading continues in the
            // background.
            _ = Task.Run(OnLoadedAsync);
        }

        async Task OnLoadedAsync()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Reloads only when AppData.DataChanged is set. The flag is cleared and
                // LastRefresh stamped after Refresh finishes, and Refresh catches its own errors,
                // so the flag is cleared even if loading failed.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.DataChanged = false;
                    AppData.LastRefresh = DateTime.Now;
                }
                // The base load step runs whether or not a reload happened.
                await base.OnLoadedAsync();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }

            await SetBusyAsync(false, Dispatcher);
        }

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // On the first appearance IsStartUp is still set, so settings and data are not
                // loaded. The dispatch below clears it, so later appearances load both.
                if (!IsStartUp)
                {
                    LoadSettings();
                    _ = Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e, true);
            }

            // Runs after the try/catch, so the startup flags are cleared and busy reset even when
            // the steps above fail.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartingUp = false;
                IsStartUp = false;
                SetBusy(false);
                return;
            }, false);
        }
        #endregion
    }
}
