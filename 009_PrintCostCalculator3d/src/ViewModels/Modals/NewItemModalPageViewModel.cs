/*
 * Backs a modal page that creates or edits a 3D-printing item with a name, SKU, manufacturer,
 * package price and size, tax and reference texts. Navigation query values set Preset, Item and
 * Manufacturer. Assigning Item copies its fields into the editable properties. Save either writes
 * those properties back into the existing item or builds a new one, stores it through the database
 * handler, flags AppData.DataChanged and navigates back with the item as a parameter. Refresh
 * reloads manufacturers and reselects the current one by Id. Changes to Name, Price and
 * PackageSize re-evaluate whether Save may run.
 */
using TelmeNia.Maui;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewItemModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Variables
        private bool hasChanges;
        private bool isEdit;
        /// <summary>
        /// Starts true but is replaced in the constructor by the stored setting through
        /// LoadSettings.
        /// </summary>
        private bool showAdditionalAttributes = true;
        /// <summary>
        /// When true, the passed item serves as a template: its fields are copied, but the new Id
        /// and create mode are kept.
        /// </summary>
        private bool preset;

        private double tax;
        private double price;

        private Item3d? item;
        private Manufacturer? manufacturer;
        #endregion

        #region Constructors
        public NewItemModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            // Runs at construction, so the stored show-attributes choice is in place before the
            // page binds.
            LoadSettings();
        }
        #endregion

        #region Methods
        void LoadSettings()
        {
            base.LoadSettings();
            // IsLoading suppresses the write-back in the ShowAdditionalAttributes setter, so
            // loading the setting does not immediately save it again.
            IsLoading = true;
            ShowAdditionalAttributes = SettingsApp.Material_ShowAdditionalAttributes;

            IsLoading = false;
        }
        #endregion

        #region Commands
        [RelayCommand]
        Task GoBack() => Back();


        [RelayCommand]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await LoadManufacturersFromDatabase();
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Keeps the same manufacturer selected after reload by matching Id. If that Id
                    // is missing from the new list, it falls back to the first entry. If the list
                    // is null or empty, Manufacturer becomes null.
                    Manufacturer = Manufacturers?.FirstOrDefault(m => m?.Id == Manufacturer?.Id) ?? Manufacturers?.FirstOrDefault();
                });
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Runs after both success and a logged failure, so the busy and refreshing indicators
            // are always cleared.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }
        /// <summary>
        /// A null Name yields a null comparison, which counts as false. Zero or negative Price or
        /// PackageSize also disable saving. For example, Name "PLA", Price 20 and PackageSize 0
        /// keep Save disabled.
        /// </summary>
        private bool SaveCommand_CanExcecute() => Name?.Length > 0 && Price > 0 && PackageSize > 0;
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Lets update the nodel
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Editing mutates the existing instance in place, so other holders of that
                    // reference see the new values. Otherwise a new item is built using Id, which
                    // is the fresh Guid when Preset is true.
                    if (IsEdit && Item is not null)
                    {
                        Item.Name = Name;
                        Item.SKU = SKU;
                        Item.Manufacturer = Manufacturer;
                        Item.PackagePrice = Price;
                        Item.PackageSize = PackageSize;
                        Item.Tax = Tax;
                        Item.PriceIncludesTax = PriceIncludesTax;
                        Item.Uri = Uri;
                        Item.Note = Note;
                        Item.SafetyDatasheet = SafetyDatasheet;
                        Item.TechnicalDatasheet = TechnicalDatasheet;
                    }
                    else
                    {
                        Item = new()
                        {
                            Id = Id,
                            Name = Name,
                            SKU = SKU,
                            Manufacturer = Manufacturer,
                            PackagePrice = Price,
                            PackageSize = PackageSize,
                            Tax = Tax,
                            PriceIncludesTax = PriceIncludesTax,
                            Uri = Uri,
                            Note = Note,
                            SafetyDatasheet = SafetyDatasheet,
                            TechnicalDatasheet = TechnicalDatasheet,
                        };
                    }
                });
                // Item is non-null here because the dispatched block either kept the existing item
                // or assigned a new one.
                await DatabaseHandler.Instance.SetItemWithChildrenAsync(Item);
                // Marks shared data as stale so pages that check this flag on load refresh their
                // lists.
                AppData.DataChanged = true;
                Dictionary<string, object> para = new() { { "item", Item } };
                // Hands the saved item to the previous page under the "item" key.
                await ShellNavigator.Instance.GoBackAsync(para);
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            // Clears busy after a completed save with navigation, and also after a logged failure.
            await SetBusyAsync(false, Dispatcher);
        }

        void LoadItemForEdit()
        {
            try
            {
                // Without an item there is nothing to copy, and the editable properties keep their
                // defaults.
                if (Item is null) return;
                // With Preset, the fresh Guid generated for this view model is kept, so saving
                // stores a separate record instead of overwriting the template.
                if (!Preset) Id = Item.Id;
                Name = Item.Name;
                SKU = Item.SKU;
                Manufacturer = Item.Manufacturer;
                Price = Item.PackagePrice;
                PackageSize = Item.PackageSize;
                Tax = Item.Tax;
                PriceIncludesTax = Item.PriceIncludesTax;
                Uri = Item.Uri;
                Note = Item.Note;
                SafetyDatasheet = Item.SafetyDatasheet;
                TechnicalDatasheet = Item.TechnicalDatasheet;
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // The "preset" key is handled before "item" because the Item setter reads Preset to
            // decide between edit mode and template copying.
            if (query.TryGetValue("preset", out object? presetValue) && presetValue is bool presetBool)
            {
                Preset = presetBool;
                OnPropertyChanged(nameof(Preset));
            }

            // Setting Item here triggers LoadItemForEdit through its setter.
            if (query.TryGetValue("item", out object? itemValue) && itemValue is Item3d itemObj)
            {
                Item = itemObj;
                OnPropertyChanged(nameof(Item));
            }
            // Processed after "item", so an explicit manufacturer overrides the one copied from
            // the item.
            if (query.TryGetValue("manufacturer", out object? manufacturerValue) && manufacturerValue is Manufacturer manufacturerObj)
            {
                Manufacturer = manufacturerObj;
                OnPropertyChanged(nameof(Manufacturer));
            }
        }
        #endregion

        #region Page Events
        public void Pages_Loaded(object sender, EventArgs e)
        {
            // Fire-and-forget: the event handler returns at once. Errors are logged inside
            // OnLoadedAsync rather than surfacing here.
            _ = Task.Run(OnLoadedAsync);
        }
        async Task OnLoadedAsync()
        {
            try
            {
                // Reloads manufacturers only when some save has flagged data as changed. The flag
                // is then reset so later loads skip the reload until the next change.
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
                EventManager.Instance.LogError(ex);
            }
        }
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Busy is set here and cleared at the end of this method on the dispatcher,
                // whatever path is taken.
                SetBusy(true, Dispatcher);
                // Only refresh when shown!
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
                // Clearing IsStartUp here means every later OnAppearing takes the reload path.
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion

        #region Properties
        public double Tax
        {
            set
            {
                if (tax != value)
                {
                    OnPropertyChanging();
                    tax = value;
                    OnPropertyChanged();
                }
            }
            get => tax;
        }
        public double Price
        {
            set
            {
                if (price != value)
                {
                    OnPropertyChanging();
                    price = value;
                    OnPropertyChanged();
                    // Price is part of the Save condition, so the command's enabled state is
                    // re-queried on each change.
                    SaveCommand.NotifyCanExecuteChanged();
                }
            }
            get => price;
        }

        public bool ShowAdditionalAttributes
        {
            set
            {
                if (showAdditionalAttributes != value)
                {
                    OnPropertyChanging();
                    showAdditionalAttributes = value;
                    // Only user-driven changes are persisted. Changes made during LoadSettings run
                    // with IsLoading set and are not saved back.
                    if (!IsLoading)
                    {
                        // Save
                        SettingsApp.Material_ShowAdditionalAttributes = value;
                        // Writes the updated static setting to settings storage right away.
                        MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Material_ShowAdditionalAttributes);
                    }
                    OnPropertyChanged();
                }
            }
            get => showAdditionalAttributes;
        }
        public bool HasChanges
        {
            set
            {
                if (hasChanges != value)
                {
                    OnPropertyChanging();
                    hasChanges = value;
                    OnPropertyChanged();
                }
            }
            get => hasChanges;
        }
        public bool IsEdit
        {
            set
            {
                if (isEdit != value)
                {
                    OnPropertyChanging();
                    isEdit = value;
                    OnPropertyChanged();
                }
            }
            get => isEdit;
        }
        public bool Preset
        {
            set
            {
                if (preset != value)
                {
                    OnPropertyChanging();
                    preset = value;
                    OnPropertyChanged();
                }
            }
            get => preset;
        }

        public Item3d? Item
        {
            set
            {
                if (item != value)
                {
                    OnPropertyChanging();
                    item = value;
                    // Outside preset mode, edit mode follows whether an item is present, so
                    // assigning null leaves edit mode. In preset mode IsEdit is not touched, so
                    // Save goes down the new-item branch.
                    if (!Preset) IsEdit = value != null;
                    // Copies the item's fields into the form before raising the change
                    // notification, so listeners see the item and its fields together.
                    if (IsEdit || Preset)
                        LoadItemForEdit();
                    OnPropertyChanged();
                }
            }
            get => item;
        }
        /// <summary>
        /// A new item gets a fresh Guid here; when editing, LoadItemForEdit overwrites it with the
        /// stored item's Id.
        /// </summary>
        Guid id = Guid.NewGuid();
        public Guid Id
        {
            set
            {
                if (id != value)
                {
                    OnPropertyChanging();
                    id = value;
                    OnPropertyChanged();
                }
            }
            get => id;
        }
        string name = string.Empty;
        /// <summary>
        /// Name is part of the Save condition, so each change re-queries the command.
        /// </summary>
        public string Name
        {
            set
            {
                if (name != value)
                {
                    OnPropertyChanging();
                    name = value;
                    OnPropertyChanged();
                    SaveCommand.NotifyCanExecuteChanged();
                }
            }
            get => name;
        }
        string sku = string.Empty;
        public string SKU
        {
            set
            {
                if (sku != value)
                {
                    OnPropertyChanging();
                    sku = value;
                    OnPropertyChanged();
                }
            }
            get => sku;
        }
        /// <summary>
        /// Set by Refresh, by LoadItemForEdit and by the "manufacturer" query value, whichever runs
        /// last.
        /// </summary>
        public Manufacturer? Manufacturer
        {
            set
            {
                if (manufacturer != value)
                {
                    OnPropertyChanging();
                    manufacturer = value;
                    OnPropertyChanged();
                }
            }
            get => manufacturer;
        }
        /// <summary>
        /// Defaults to 1, so a fresh form already satisfies the PackageSize part of the Save
        /// condition.
        /// </summary>
        double packageSize = 1.0;
        /// <summary>
        /// Must be above zero for Save to be enabled; each change re-queries the command.
        /// </summary>
        public double PackageSize
        {
            set
            {
                if (packageSize != value)
                {
                    OnPropertyChanging();
                    packageSize = value;
                    OnPropertyChanged();
                    SaveCommand.NotifyCanExecuteChanged();
                }
            }
            get => packageSize;
        }
        /// <summary>
        /// Defaults to true, so a new item's price is treated as tax-inclusive unless changed.
        /// </summary>
        bool priceIncludesTax = true;
        public bool PriceIncludesTax
        {
            set
            {
                if (priceIncludesTax != value)
                {
                    OnPropertyChanging();
                    priceIncludesTax = value;
                    OnPropertyChanged();
                }
            }
            get => priceIncludesTax;
        }
        string uri = string.Empty;
        public string Uri
        {
            set
            {
                if (uri != value)
                {
                    OnPropertyChanging();
                    uri = value;
                    OnPropertyChanged();
                }
            }
            get => uri;
        }
        string note = string.Empty;
        public string Note
        {
            set
            {
                if (note != value)
                {
                    OnPropertyChanging();
                    note = value;
                    OnPropertyChanged();
                }
            }
            get => note;
        }
        string safetyDatasheet = string.Empty;
        public string SafetyDatasheet
        {
            set
            {
                if (safetyDatasheet != value)
                {
                    OnPropertyChanging();
                    safetyDatasheet = value;
                    OnPropertyChanged();
                }
            }
            get => safetyDatasheet;
        }
        string technicalDatasheet = string.Empty;
        public string TechnicalDatasheet
        {
            set
            {
                if (technicalDatasheet != value)
                {
                    OnPropertyChanging();
                    technicalDatasheet = value;
                    OnPropertyChanged();
                }
            }
            get => technicalDatasheet;
        }
        /// <summary>
        /// Starts as an empty list rather than null; assigning a different list instance raises the
        /// change notifications.
        /// </summary>
        IList? selectedAttributeList = new ArrayList();
        public IList? SelectedAttributeList
        {
            set
            {
                if (selectedAttributeList != value)
                {
                    OnPropertyChanging();
                    selectedAttributeList = value;
                    OnPropertyChanged();
                }
            }
            get => selectedAttributeList;
        }
        #endregion
    }
}
