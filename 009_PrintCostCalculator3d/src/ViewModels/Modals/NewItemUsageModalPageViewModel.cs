using System;
using System.Collections;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Singleton;
#if WINDOWS
using WinRT;
#endif
using PrintCostCalculator3d.Models.Settings;
using TelmeNia.Maui;

namespace PrintCostCalculator3d.ViewModels.Modals
{
#if WINDOWS
    [GenerateWinRTExposedType]
#endif
    public partial class NewItemUsageModalPageViewModel : AppViewModel, IQueryAttributable
    {

        #region Properties
        [ObservableProperty]
        bool hasChanges = false;
        [ObservableProperty]
        bool isEdit = false;
        [ObservableProperty]
        bool askOnLeaving = true;
        [ObservableProperty]
        bool useVolumeForCalculation = true;

        partial void OnUseVolumeForCalculationChanged(bool value)
        {
            // The setting is only persisted for user changes. Values applied while loading
            // settings are skipped.
            if (!IsLoading)
            {
                SettingsApp.General_UseVolumeInsteadOfWeight = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting<bool>(
                    setting => SettingsApp.General_UseVolumeInsteadOfWeight);
            }
        }

        [ObservableProperty]
        Item3dUsage itemUsage;

        partial void OnItemUsageChanged(Item3dUsage value)
        {
            // Any non-null usage switches the dialog into edit mode. Setting it to null leaves the
            // current field values as they are.
            IsEdit = value is not null;
            if (IsEdit)
            {
                // Transfer the data manually
                LoadItemForEdit();
            }
        }

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        Item3d item;

        [ObservableProperty] Guid id = Guid.NewGuid();

        [ObservableProperty
            , NotifyCanExecuteChangedFor(nameof(SaveCommand))
            ]
        double quantity = 1;

        [ObservableProperty
            , NotifyCanExecuteChangedFor(nameof(SaveCommand))
            ]
        bool linkedToFile = false;
        [ObservableProperty] File3d linkedFile;

        [ObservableProperty] IList selectedAttributeList = new ArrayList();
        #endregion

        #region Constructor
        public NewItemUsageModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();
        }
        #endregion

        #region QueryAttributes
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("item", out object itemValue))
            {
                if (itemValue is Item3d selectedItem)
                {
                    // The raw property change is raised again so bindings refresh even when the
                    // same instance is passed back.
                    Item = selectedItem;
                    OnPropertyChanged(nameof(Item));
                }
            }
            if (query.TryGetValue("item-usage", out object usageValue))
            {
                if (usageValue is Item3dUsage selectedUsage)
                {
                    // Assigning this triggers OnItemUsageChanged, which copies the usage into the
                    // editable fields.
                    ItemUsage = selectedUsage;
                    OnPropertyChanged(nameof(ItemUsage));
                }
            }
            if (query.TryGetValue("file", out object fileValue))
            {
                if (fileValue is File3d selectedFile)
                {
                    // A passed file only presets the link target. LinkedToFile is not changed
                    // here.
                    LinkedFile = selectedFile;
                    OnPropertyChanged(nameof(LinkedFile));
                }
            }
        }
        #endregion

        #region Commands
        [RelayCommand]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await LoadItemsFromDatabase();
                // Set the selected item based on Item.Id
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Keeps the previously chosen item if it is still in the reloaded list
                    // (matched by Id). Otherwise it falls back to the first item, or null when the
                    // list is empty.
                    Item = Items?.FirstOrDefault(m => m?.Id == Item?.Id) ?? Items?.FirstOrDefault();
                }, false);
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Runs after both success and failure, so the busy indicator and refresh spinner are
            // always cleared.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);
        }
        /// <summary>
        /// Quantity must be strictly positive, so zero or negative amounts cannot be saved.
        /// </summary>
        bool SaveCommand_CanExcecute() => Item is not null
            && Quantity > 0;
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Update if needed or create a new item
                    if (IsEdit && ItemUsage is not null)
                    {
                        ItemUsage.Item = Item;
                        ItemUsage.Quantity = Quantity;
                        ItemUsage.LinkedToFile = LinkedToFile;
                        ItemUsage.File = LinkedFile;
                    }
                    else
                    {
                        // Reuses the Id generated when the view model was created, so saving twice
                        // from one instance writes the same Id.
                        ItemUsage = new()
                        {
                            Id = Id,
                            Item = Item,
                            Quantity = Quantity,
                            LinkedToFile = LinkedToFile,
                            File = LinkedFile
                        };
                    }
                }, false);
                // Runs after the dispatched block so ItemUsage already holds either the edited or
                // the newly built entry.
                await DatabaseHandler.Instance.SetItemUsageWithChildrenAsync(ItemUsage);

                // Raising this flag makes the next page load reload from the database (see
                // OnLoadedAsync).
                AppData.DataChanged = true;
                // The saved entry goes back to the caller under the same "item-usage" key this
                // page accepts as input.
                await ShellNavigator.Instance.GoBackAsync(new Dictionary<string, object> { { "item-usage", ItemUsage } });
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Runs whether the save failed or not, so the busy state is always cleared.
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Copies the stored usage into the bound fields so that edits do not touch the entry until
        /// Save.
        /// </summary>
        void LoadItemForEdit()
        {
            try
            {
                if (ItemUsage is not null)
                {
                    Id = ItemUsage.Id;
                    Item = ItemUsage.Item;
                    Quantity = ItemUsage.Quantity;
                    LinkedToFile = ItemUsage.LinkedToFile;
                    LinkedFile = ItemUsage.File;
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// Started on a background task so the page load is not blocked by the database read.
        /// </summary>
        public void Pages_Loaded(object sender, EventArgs e)
        {
            // Reload the database
            _ = Task.Run(OnLoadedAsync);
        }
        async Task OnLoadedAsync()
        {
            try
            {
                // Reloads only when data was changed elsewhere, then clears the flag so later
                // loads skip the database.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                await base.OnLoadedAsync();
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex, true);
            }
        }
        #endregion

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // The first appearance skips this because the constructor has already loaded the
                // settings.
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
            DispatchManager.Instance.Dispatch(() =>
            {
                // Marshalled to the UI thread so later appearances reload settings and data.
                IsStartUp = false;
                SetBusy(false);
            }, false);
        }
    }
}
