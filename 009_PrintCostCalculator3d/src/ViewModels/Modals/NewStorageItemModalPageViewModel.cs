/*
 * Backs a modal page that creates a new storage item or edits an existing one, depending on
 * whether a "storage-item" value arrives with the navigation query. ApplyQueryAttributes receives
 * the parent storage, the location and the item. Assigning the item switches the view model into
 * edit mode and copies its name, material and transactions into the bound properties. Save writes
 * those properties back, then persists either the edited item alone or the whole storage after
 * adding the new item to the location. It then sets AppData.DataChanged and navigates back,
 * passing the item under "storage-item".
 */
using TelmeNia.Maui;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using Syncfusion.Maui.DataSource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewStorageItemModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties
        [ObservableProperty]
        public partial bool HasChanges { get; set; } = false;
        [ObservableProperty]
        public partial bool IsEdit { get; set; } = false;
        [ObservableProperty]
        public partial bool ShowAdditionalAttributes { get; set; } = true;

        [ObservableProperty]
        public partial Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Name, Material and Transactions each re-evaluate SaveCommand's CanExecute whenever they
        /// change.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial string Name { get; set; } = string.Empty;
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial Material3d Material { get; set; }

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial ObservableCollection<Storage3dTransaction> Transactions { get; set; } = [];


        [ObservableProperty]
        public partial FilterIdentifier FilterIdentifier { get; set; } = FilterIdentifier.Storage;
        [ObservableProperty]
        public partial SortDescriptor DefaultSortDescriptor { get; set; } =
            new SortDescriptor
            {
                Direction = ListSortDirection.Descending,
                PropertyName = nameof(Storage3dLocation.Name),
            };

        [ObservableProperty]
        public partial IList SelectedList { get; set; } = new ArrayList()
        {
        };

        [ObservableProperty]
        public partial Storage3dItem StorageItem { get; set; }

        [ObservableProperty]
        public partial Storage3dLocation StorageLocation { get; set; }

        [ObservableProperty]
        public partial Storage3d Storage { get; set; }

        [ObservableProperty]
        public partial FilterStorage3dLocation Filter { get; set; }
        #endregion

        #region Constructor
        public NewStorageItemModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;

            LoadSettings();
        }
        #endregion

        #region Methods
        /// <summary>
        /// The stored flag is read while IsLoading is true, so OnShowAdditionalAttributesChanged
        /// skips writing the same value straight back to settings.
        /// </summary>
        private void LoadSettings()
        {
            base.LoadSettings();

            IsLoading = true;
            #region Material
            ShowAdditionalAttributes = SettingsApp.Material_ShowAdditionalAttributes;
            #endregion
            IsLoading = false;
        }

        [RelayCommand]
        async Task Refresh()
        {
            try
            {

                await SetBusyAsync(true, Dispatcher);

                // Load storages
                await LoadStoragesFromDatabase();

                // Replaces the storage and location passed in through the query with the ones
                // AppData holds after the database reload, assigned on the dispatcher.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    Storage = AppData.Storage;
                    StorageLocation = AppData.StorageLocation;
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            // This runs after the try/catch, so busy state and IsRefreshing are cleared whether
            // loading succeeded or failed.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }
        #endregion

        #region Commands
        bool SaveCommand_CanExcecute()
        {
            // Requires a non-empty name and a material. A null Name gives a null length, and
            // comparing null with 0 is false, so the command stays disabled.
            return Name?.Length > 0 && Material != null;
        }
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await DispatchManager.Instance.DispatchAsync(async () =>
                {
                    if (Material != null)
                    {
                        if (IsEdit && StorageItem != null)
                        {
                            StorageItem.Name = Name;
                            StorageItem.Material = Material;
                            // The item gets a new collection built from the bound Transactions,
                            // not the bound collection itself.
                            StorageItem.Transactions = [.. Transactions];
                        }
                        else
                        {
                            // Assigning StorageItem runs OnStorageItemChanged, which sets IsEdit
                            // to true and reloads the fields from this new item. The line after
                            // resets IsEdit so the new item takes the insert path below.
                            StorageItem = new Storage3dItem
                            {
                                Id = Id,
                                Name = Name,
                                Material = Material,
                                Transactions = [.. Transactions],
                            };
                            IsEdit = false;
                        }
                        if (IsEdit)
                        {
                            // An edited item is saved on its own, together with its children.
                            _ = await DatabaseHandler.Instance.SetStorageItemWithChildrenAsync(StorageItem);
                        }
                        else
                        {
                            // A new item is added to the location, and the whole storage is saved
                            // with its children. If Storage or StorageLocation is null, the item
                            // is neither added nor saved, but navigation back still happens.
                            if (StorageLocation != null && Storage != null)
                            {
                                StorageLocation.Items.Add(StorageItem);
                                _ = await DatabaseHandler.Instance.SetStorageWithChildrenAsync(Storage);
                            }
                        }

                        // Pages check this flag in OnLoadedAsync and refresh when it is set.
                        AppData.DataChanged = true;

                        // Send the result back to the previous page
                        Dictionary<string, object> data = new()
                        {
                            { "storage-item", StorageItem }
                        };

                        // Navigate back
                        await ShellNavigator.Instance.GoBackAsync(data);
                    }
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }

            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #region Methods
        void LoadItemForEdit()
        {
            try
            {
                if (StorageItem != null)
                {
                    Id = StorageItem.Id;
                    Name = StorageItem.Name;
                    Material = StorageItem.Material;
                    // Transactions are copied into a fresh ObservableCollection, so adding or
                    // removing entries on this page leaves the item's own list unchanged until
                    // Save.
                    ObservableCollection<Storage3dTransaction> trans = [];
                    foreach (Storage3dTransaction trans3d in StorageItem.Transactions) trans.Add(trans3d);
                    Transactions = trans;
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
        }

        void FilterListView()
        {
            if (Filter == null) Filter = new FilterStorage3dLocation();
            // Refresh is started on a background task and not awaited, so this method returns at
            // once.
            _ = Task.Run(Refresh);
        }

        public void Pages_Loaded(object sender, EventArgs e)
        {
            _ = Task.Run(OnLoadedAsync);
        }
        async Task OnLoadedAsync()
        {
            try
            {
                // Reloads only when some page has flagged a change, then records LastRefresh and
                // clears the flag so the next load skips the reload.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                await base.OnLoadedAsync();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, true);
            }
        }
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // On every appearance after the first, settings are reloaded and the conditional
                // reload starts in the background.
                if (!IsStartUp)
                {
                    LoadSettings();
                    _ = Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, false);
            }
            // Dispatched after the try/catch, so IsStartUp and busy state are reset on the
            // dispatcher even if the steps above threw.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }

        /// <summary>
        /// A value is taken only when its key exists and the object has the expected type; anything
        /// else is ignored. The item is read last, so its change handler and LoadItemForEdit run
        /// after Storage and StorageLocation are already set.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Parameters get Preloaded by itself.
            if (query.TryGetValue("storage", out object stObj) && stObj is Storage3d storage)
            {
                Storage = storage;
                OnPropertyChanged(nameof(Storage));
            }
            if (query.TryGetValue("storage-location", out object stlObj) && stlObj is Storage3dLocation storageLocation)
            {
                StorageLocation = storageLocation;
                OnPropertyChanged(nameof(StorageLocation));
            }
            if (query.TryGetValue("storage-item", out object stiObj) && stiObj is Storage3dItem storageItem)
            {
                StorageItem = storageItem;
                OnPropertyChanged(nameof(StorageItem));
            }
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// Saves the toggle to app settings only for changes made outside loading; the assignment
        /// in LoadSettings runs while IsLoading is true and is skipped.
        /// </summary>
        partial void OnShowAdditionalAttributesChanged(bool value)
        {
            if(!IsLoading)
            {
                SettingsApp.Material_ShowAdditionalAttributes = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Material_ShowAdditionalAttributes);
            }
        }
        partial void OnStorageItemChanged(Storage3dItem value)
        {
            // A non-null item means edit mode. Setting it to null switches back to create mode but
            // does not clear Name, Material or Transactions.
            IsEdit = value != null;
            if (IsEdit)
            {
                LoadItemForEdit();
            }
        }
        partial void OnFilterChanged(FilterStorage3dLocation value)
        {
            FilterListView();
        }
        partial void OnMaterialChanged(Material3d value)
        {
            // Fills in the material's name only while no name has been entered; an existing name
            // is kept when the material changes.
            if(value != null && string.IsNullOrEmpty(Name))
            {
                Name = value.Name;
            }
        }
        #endregion
    }
}
