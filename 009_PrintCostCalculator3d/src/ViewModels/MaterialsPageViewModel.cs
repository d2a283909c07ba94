/*
 * Drives the materials list page, which filters, sorts, refreshes from the database and deletes
 * selected materials. Data comes in through Refresh, which is reached from the refresh command,
 * from every Filter change, from the data-changed hook and from page loading when app data is
 * flagged as changed. Each operation sets the busy state around its work, logs exceptions instead
 * of throwing them, and sends changes to bound collections and flags through the dispatcher.
 * Deletion marks the entries as deleted in the database and rebuilds Materials without them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading.Tasks;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.DataSource;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class MaterialsPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Methods
        /// <summary>
        /// Only a FilterMaterial3d under the "filter-materials" key replaces the filter; a missing
        /// key or any other value type leaves it unchanged.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("filter-materials", out object? filter))
            {
                if (filter is FilterMaterial3d material)
                {
                    Filter = material;
                    // The generated setter notifies only when the value differs, so this call
                    // still notifies bindings when the same filter instance comes back.
                    OnPropertyChanged(nameof(Filter));
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// While this is true RefreshCommand cannot execute, and the attribute makes the command
        /// re-check that on every change.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        public partial bool IsRefreshing { get; set; } = false;

        [ObservableProperty]
        public partial FilterMaterial3d Filter { get; set; } = new()
        {
            Identifier = FilterIdentifier.Material,
        };
        /// <summary>
        /// Runs only when a different filter is assigned, so each new filter reloads the list.
        /// </summary>
        partial void OnFilterChanged(FilterMaterial3d value) => FilterListView();

        [ObservableProperty]
        public partial FilterIdentifier FilterIdentifier { get; set; } = FilterIdentifier.Material;


        /// <summary>
        /// Starts as Name descending, so the first ExecuteSort switches it to ascending.
        /// </summary>
        [ObservableProperty]
        public partial SortDescriptor DefaultSortDescriptor { get; set; } = new()
        {
            Direction = ListSortDirection.Descending,
            PropertyName = nameof(Material3d.Name),
        };
        #endregion

        #region Constructors
        public MaterialsPageViewModel(IDispatcher dispatcher, IServiceProvider? provider) :
            base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
#pragma warning disable CA2214 // Virtual methods should not be called in constructors
            Provider = provider;
#pragma warning restore CA2214 // Virtual methods should not be called in constructors

            // Points the data-changed hook at the same Refresh path that the command uses.
            OnDataChanged = (Func<Task>?)Refresh;
        }

        #endregion

        #region Events
        private void Materials_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Raises the change for the whole property, so bindings read Materials again after any
            // add, remove or reset.
            OnPropertyChanged(nameof(Materials));
        }
        #endregion

        #region Commands
        private bool RefreshCommand_CanExcecute() => !IsRefreshing;
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Exceptions are logged here and not rethrown, so the cleanup below always runs.
                await LoadMaterialsFromDatabase();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Clearing IsRefreshing re-enables RefreshCommand, because of the attribute on that
            // property.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);
        }

        [RelayCommand]
        private async Task DeleteSelection()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Without a selection, or when the dialog is dismissed, nothing is changed. The
                // dialog text shows the selected count.
                if (SelectedMaterialList is not null && SelectedMaterialList.Count > 0)
                {
                    if (await ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogDeleteItemsHeadline,
                        string.Format(Strings.DialogDeleteItemsFormatedContent, SelectedMaterialList.Count.ToString()),
                        Strings.Delete,
                        Strings.Close))
                    {
                        // Both are copies, so the loop never changes the bound Materials
                        // collection or the selection while it iterates; entries that are not
                        // Material3d are skipped.
                        List<Material3d> tempCollection = [.. Materials];
                        IList localCollection = new ArrayList((ICollection)SelectedMaterialList);

                        for (int i = 0; i < localCollection.Count; i++)
                        {
                            if (localCollection[i] is Material3d entry)
                            {
                                // For example, with five materials and two selected,
                                // tempCollection ends with three, and the two removed entries are
                                // saved as deleted.
                                _ = tempCollection.Remove(entry);
                                // Flagged deleted and saved, as DeleteItem does, so a reload skips it.
                                entry.IsDeleted = true;
                                await DatabaseHandler.Instance.SetMaterialAsync(entry);
                            }
                        }
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            SelectedMaterialList.Clear();
                            OnPropertyChanged(nameof(SelectedMaterialList));
                            ObservableCollection<Material3d>? collection = [];
                            foreach (Material3d entry in tempCollection)
                            {
                                collection.Add(entry);
                            }
                            // Assigning a new collection, rather than removing items from the old
                            // one, gives the binding a fresh instance built from the remaining
                            // entries.
                            Materials = collection;
                        }, false);
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Reached after success, after a logged failure and after a cancelled dialog alike.
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        private void ClearFilter()
        {
            try
            {
                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(true);
                    // Assigning a new inactive filter fires OnFilterChanged, which triggers a
                    // refresh with the cleared filter.
                    Filter = new()
                    {
                        Identifier = FilterIdentifier.Material,
                        IsActive = false,
                    };
                }, false);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }

        [RelayCommand]
        private void ExecuteSort()
        {
            try
            {
                SetBusy(true, Dispatcher);
                // A null descriptor counts as descending, so the toggle then yields ascending.
                bool IsAcending = false;
                if (DefaultSortDescriptor is not null)
                {
                    IsAcending = DefaultSortDescriptor.Direction == ListSortDirection.Ascending;
                }
                DispatchManager.Instance.Dispatch(() =>
                {
                    // A new descriptor is assigned instead of mutating the old one, so the
                    // property change notifies the view; Ascending becomes Descending, and
                    // anything else becomes Ascending.
                    DefaultSortDescriptor = new()
                    {
                        PropertyName = nameof(Material3d.Name),
                        Direction = IsAcending ?
                            ListSortDirection.Descending : ListSortDirection.Ascending,
                    };
                }, false);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }

        #endregion

        #region ViewModelBase

        private void FilterListView()
        {
            // A null filter skips the refresh.
            if (Filter is not null)
            {
                _ = Task.Run((Func<Task?>)Refresh);
            }
        }

        public void Pages_Loaded(object? sender, EventArgs e)
        {
            // Run in the background so the load handler returns at once.
            _ = Task.Run(OnLoadedAsync);
        }
        private async Task OnLoadedAsync()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                if (AppData.DataChanged)
                {
                    // Refresh is awaited before the flag is cleared; because Refresh logs its own
                    // exceptions, the flag is cleared and LastRefresh set even when loading
                    // failed.
                    await Task.Run((Func<Task?>)Refresh);
                    AppData.DataChanged = false;
                    AppData.LastRefresh = DateTime.Now;
                }

                // The base load step runs after any refresh, whether or not a refresh happened.
                await base.OnLoadedAsync();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Outside the try, so the busy state is cleared after a logged failure too.
            await SetBusyAsync(false, Dispatcher);
        }

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // On the first appearance, while IsStartUp is true, settings and data are not
                // loaded; the dispatched block below clears the flag, so later appearances reload
                // settings and run the load step.
                if (!IsStartUp)
                {
                    LoadSettings();
                    _ = Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, true);
            }
            // Runs after the try, so the startup flags and busy state are reset even when an
            // exception was logged.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartingUp = false;
                IsStartUp = false;
                SetBusy(false);
            }, false);
        }
        #endregion
    }
}
