/*
 * Holds the storage page's state and reloads it from the database: the filter, the selected
 * storage, location and item, the sort descriptors and the busy and refreshing flags. Shell query
 * values set the filter and the selections. Assigning a new non-null Filter starts a background
 * Refresh, which loads storages and then clears the busy and refreshing flags on the dispatcher.
 * Page loading and appearing go through OnLoadedAsync, which reloads only when the shared
 * AppData.DataChanged flag is set. Commands and lifecycle handlers log exceptions instead of
 * rethrowing them.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.DataSource.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels
{
    #region Class

    public partial class StoragePageViewModel : AppViewModel, IQueryAttributable
    {
        #region Querry

        /// <summary>
        /// Each key is checked on its own, so a query may carry any combination of them. A value of
        /// the wrong type under a key is ignored and leaves the current property as it was.
        /// Assigning Filter also runs OnFilterChanged, so a non-null filter from navigation starts
        /// a refresh.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("filter-storageitems", out object filter))
            {
                if(filter is FilterStorage3d flist)
                {
                    Filter = flist;
                    OnPropertyChanged(nameof(Filter));
                }
            }
            if (query.TryGetValue("storage", out object storage))
            {
                if (storage is Storage3d selectedStorage)
                {
                    SelectedStorage = selectedStorage;
                    OnPropertyChanged(nameof(SelectedStorage));
                }
            }
            if (query.TryGetValue("storage-location", out object location))
            {
                if (location is Storage3dLocation selectedLocation)
                {
                    SelectedStorageLocation = selectedLocation;
                    OnPropertyChanged(nameof(SelectedStorageLocation));
                }
            }
            if (query.TryGetValue("storage-item", out object item))
            {
                if (item is Storage3dItem selectedItem)
                {
                    SelectedStorageItem = selectedItem;
                    OnPropertyChanged(nameof(SelectedStorageItem));
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// A change re-evaluates RefreshCommand's CanExecute, so the command is disabled while this
        /// is true. Refresh only ever sets it back to false, once it finishes.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        private bool isRefreshing;

        [ObservableProperty]
        private FilterStorage3d filter;
        /// <summary>
        /// The toolkit skips this hook when the new value equals the old one, so only a different
        /// filter instance triggers a reload.
        /// </summary>
        partial void OnFilterChanged(FilterStorage3d value)
        {
            FilterListView();
        }

        [ObservableProperty]
        private FilterIdentifier filterIdentifier = FilterIdentifier.Item;

        /// <summary>
        /// Items start sorted by name, descending. ExecuteSort replaces this object instead of
        /// changing it in place.
        /// </summary>
        [ObservableProperty]
        private SortDescriptor defaultSortDescriptor = new() { Direction = ListSortDirection.Descending, PropertyName = nameof(Item3d.Name) };

        /// <summary>
        /// Transactions are listed newest first by their DateTime.
        /// </summary>
        [ObservableProperty]
        private SortDescriptor storageTransactionSortDescriptor = new() { Direction = ListSortDirection.Descending, PropertyName = nameof(Storage3dTransaction.DateTime) };
        #endregion

        #region Constructor
        /// <summary>
        /// Pointing OnDataChanged at Refresh means whatever invokes that delegate runs the same
        /// reload as the command.
        /// </summary>
        public StoragePageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            OnDataChanged = Refresh;
        }
        #endregion

        #region Handler
        /// <summary>
        /// Raises a Printers change notification for any kind of collection change, regardless of
        /// its arguments.
        /// </summary>
        void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Printers));
        }
        #endregion

        #region Command

        private bool RefreshCommand_CanExcecute()
        {
            return !IsRefreshing;
        }
        /// <summary>
        /// CanExecute ties this command to IsRefreshing, so it cannot start again while a refresh
        /// is shown.
        /// </summary>
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private async Task Refresh()
        {
            try
            {
                // Busy is set before loading. If the load throws, the error is only logged and the
                // flags below are still reset, because the reset sits outside the try block.
                await SetBusyAsync(true, Dispatcher);
                await LoadStoragesFromDatabase();
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            // The flags are reset on the UI thread because Refresh is often started through
            // Task.Run.
            await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// Runs only when the selection is non-null, non-empty and the user confirms the dialog.
        /// Otherwise it just toggles busy.
        /// </summary>
        [RelayCommand]
        private async Task DeleteSelection()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (this.SelectedItemList is not null)
                {
                    if (this.SelectedItemList.Count > 0)
                    {
                        if (await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogDeleteItemsHeadline,
                            string.Format(Strings.DialogDeleteItemsFormatedContent, this.SelectedItemList.Count.ToString()),
                            Strings.Delete,
                            Strings.Close))
                        {
                            // Removal works on copies so the bound Items and the selection are not
                            // changed while they are being iterated.
                            List<Item3d> tempList = Items.ToList();
                            IList selected = new ArrayList(this.SelectedItemList);
                            // Iterate over a snapshot of the selection; only Item3d entries are
                            // removed, each flagged deleted and saved as DeleteItem does, and any
                            // other object in the selection is skipped.
                            for (int i = 0; i < selected.Count; i++)
                            {
                                if (selected[i] is Item3d itemToDelete)
                                {
                                    tempList.Remove(itemToDelete);
                                    itemToDelete.IsDeleted = true;
                                    await DatabaseHandler.Instance.SetItemWithChildrenAsync(itemToDelete);
                                }
                            }
                            // Items is replaced by a new collection in one assignment instead of
                            // removing entries in place. For example, 5 items with 2 selected and
                            // deleted leave a new 3-item collection.
                            await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
                            {
                                SelectedItemList.Clear();
                                OnPropertyChanged(nameof(SelectedItemList));
                                ObservableCollection<Item3d> tmp = [];
                                foreach (var t in tempList)
                                {
                                    tmp.Add(t);
                                }
                                Items = tmp;
                            });
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }


        /// <summary>
        /// Only an Item3d parameter opens the action sheet, and the chosen option is not used. Any
        /// other parameter only toggles busy.
        /// </summary>
        [RelayCommand]
        private async Task ShowActionSheet(object parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (parameter is Item3d)
                {
                    await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.DisplayActionSheetAsync(Strings.Actions, Strings.Cancel, null, Strings.ShowPrinterStates);
                }


            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// A new filter instance always differs from the old one, so assigning it runs
        /// OnFilterChanged and starts a Refresh with this inactive Storage filter.
        /// </summary>
        [RelayCommand]
        private void ClearFilter()
        {
            try
            {
                TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(true);
                    Filter = new()
                    {
                        Identifier = FilterIdentifier.Storage,
                        IsActive = false,
                    };
                });
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }

        /// <summary>
        /// Flips the name sort direction. Ascending becomes Descending, and Descending or a null
        /// descriptor becomes Ascending, so the first call from the default gives Ascending.
        /// </summary>
        [RelayCommand]
        private void ExecuteSort()
        {
            try
            {
                SetBusy(true, Dispatcher);
                bool IsAcending = false;
                if (DefaultSortDescriptor is not null)
                    IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
                TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
                {
                    // A new descriptor object is assigned so the bound view receives a property
                    // change.
                    DefaultSortDescriptor = new()
                    {
                        PropertyName = nameof(Item3d.Name),
                        Direction = IsAcending ? ListSortDirection.Descending : ListSortDirection.Ascending,
                    };
                });
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Fire-and-forget: Refresh logs its own exceptions, and a null filter causes no reload.
        /// </summary>
        void FilterListView()
        {
            if (Filter is not null)
                Task.Run(Refresh);
        }

        /// <summary>
        /// Not awaited, so the loaded event returns at once while loading continues in the
        /// background.
        /// </summary>
        public void Pages_Loaded(object? sender, EventArgs e)
        {
            Task.Run(OnLoadedAsync);
        }

        /// <summary>
        /// Example: if DataChanged is true, Refresh runs, then the flag is cleared and LastRefresh
        /// is stamped, then the base logic runs. If it is false, only the base logic runs. Refresh
        /// catches its own errors, so the flag is cleared even after a failed load.
        /// </summary>
        private async Task OnLoadedAsync()
        {
            try
            {
                if (Models.Singleton.AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    Models.Singleton.AppData.DataChanged = false;
                    Models.Singleton.AppData.LastRefresh = DateTime.Now;
                }
                await base.OnLoadedAsync();
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// On the first appearance, while IsStartUp is true, settings and data are not loaded here.
        /// Later appearances reload settings and start OnLoadedAsync in the background.
        /// </summary>
        public void OnAppearing()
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
                // Both startup flags are cleared on the UI thread, so every later appearance takes
                // the reload path above.
                TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
                {
                    IsStartingUp = false;
                    IsStartUp = false;
                });
            }
            catch (Exception exc)
            {
                Models.EventLogger.EventManager.Instance.LogError(exc, true);
            }
            // Busy is cleared right away because OnLoadedAsync is not awaited, and Refresh manages
            // its own busy state.
            SetBusy(false, Dispatcher);
        }
        #endregion
    }
    #endregion
}
