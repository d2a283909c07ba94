/*
 * Backs a modal page that creates a new 3D-printing material or edits an existing one. Navigation
 * hands in a material, a preset flag, a manufacturer or a colour through ApplyQueryAttributes.
 * Setting Material copies its values into the editable properties, while page loading reloads
 * material types and manufacturers from the database whenever AppData.DataChanged is set. Save
 * either updates the received material in place or builds a new one, stores it with its children,
 * raises AppData.DataChanged and navigates back with the result. Changes to price, package size
 * and unit recompute the price per gram, and IsLoading stops settings being written back while
 * they are being read.
 */
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.Core.Utilities;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Maui = Microsoft.Maui.Dispatching;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewMaterialModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Constructors
        /// <summary>
        /// The constructor already runs LoadSettings, so the FDM and gram defaults for a new
        /// material are applied before the first appearance. OnAppearing reloads settings only on
        /// later appearances.
        /// </summary>
        public NewMaterialModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider)
        : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();
        }
        #endregion

        #region Methods
        /// <summary>
        /// IsLoading is raised around the reads so that assigning ShowAdditionalAttributes does not
        /// save the value straight back to the settings in OnShowAdditionalAttributesChanged.
        /// </summary>
        void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;

            ShowAdditionalAttributes = SettingsApp.Material_ShowAdditionalAttributes;
            // On first construction of a new material, the family defaults to FDM, the type
            // list is filtered to match and the unit is grams. Later loads (the page appearing
            // again) keep the values loaded for edit or chosen since.
            if (!IsEdit && IsStartUp)
            {
                MaterialFamily = Material3dFamily.FDM;
                UpdateMaterialTypes(MaterialFamily);
                Unit = Unit.Gram;
            }
            IsLoading = false;
        }

        #region EventHandling
        /// <summary>
        /// Re-raises PropertyChanged for Materials so that bindings read the property again after
        /// its collection changes.
        /// </summary>
        private void Materials_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Materials));
        }
        /// <summary>
        /// Same as above, for the attribute-name list.
        /// </summary>
        private void MaterialAttributes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(MaterialAttributes));
        }
        #endregion

        #region Commands
        [RelayCommand]
        private async Task Refresh()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                List<Task> tasks =
                [
                    LoadMaterialTypesFromDatabase(),
                    LoadManufacturersFromDatabase(),
                ];
                await Task.WhenAll(tasks);

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Keeps the previously chosen type by Id after the lists are reloaded, falling
                    // back to the first type. UpdateMaterialTypes on the next line keeps it when
                    // it belongs to the current family, else takes that family's first type.
                    TypeOfMaterial = MaterialTypes?.FirstOrDefault(m => m?.Id == TypeOfMaterial?.Id) ?? MaterialTypes?.FirstOrDefault();
                    UpdateMaterialTypes(MaterialFamily);
                    // The manufacturer that arrived with the material or the query is matched by
                    // Id in the fresh list. When there is no match, the first manufacturer is
                    // selected, or null if the list is empty.
                    SelectedManufacturer = Manufacturers?.FirstOrDefault(m => m?.Id == Manufacturer?.Id) ?? Manufacturers?.FirstOrDefault();
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }
        /// <summary>
        /// A null Name makes the length comparison false, so the command stays disabled. For
        /// example, Name "PLA", Price 20, Density 1.24 and PackageSize 0 still disable saving,
        /// because every numeric value must be strictly positive.
        /// </summary>
        bool SaveCommand_CanExcecute()
            => Name?.Length > 0 && Price > 0 && Density > 0 && PackageSize > 0;
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        private async Task Save()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // The edit path changes the Material3d instance received through navigation
                    // rather than creating a copy, so every holder of that reference sees the new
                    // values.
                    if (IsEdit && Material != null)
                    {
                        Material.Name = Name;
                        Material.SKU = SKU;
                        Material.MaterialFamily = MaterialFamily;
                        Material.TypeOfMaterial = TypeOfMaterial;
                        Material.Manufacturer = SelectedManufacturer;
                        Material.UnitPrice = Price;
                        Material.Density = Density;
                        // Attributes is copied into a new list, so later edits to the page's
                        // collection do not alter the saved material.
                        Material.Attributes = [.. Attributes];
                        Material.PackageSize = PackageSize;
                        Material.Unit = Unit;
                        Material.FactorLToKg = FactorLiterToKg;
                        // Procedure attributes are rebuilt on every save. A material moved away
                        // from SLS therefore loses its stored recovering rate.
                        Material.ProcedureAttributes = [];
                        Material.ColorCode = HexColorCode;
                    }
                    else
                    {
                        // This path also runs for presets: Preset leaves IsEdit false and
                        // LoadItemForEdit does not copy the preset's Id, so the new material keeps
                        // this view model's fresh Guid.
                        Material = new()
                        {
                            Id = Id,
                            Name = Name,
                            SKU = SKU,
                            MaterialFamily = MaterialFamily,
                            TypeOfMaterial = TypeOfMaterial,
                            Manufacturer = SelectedManufacturer,
                            UnitPrice = Price,
                            Density = Density,
                            Attributes = [.. Attributes],
                            PackageSize = PackageSize,
                            Unit = Unit,
                            FactorLToKg = FactorLiterToKg,
                            ColorCode = HexColorCode,
                        };
                        Material.ColorCode = HexColorCode;
                        Material.ProcedureAttributes = [];
                    }
                    // Only SLS materials store RefreshingRate, as a single RecoveringRate
                    // procedure attribute.
                    if (Material.MaterialFamily == Material3dFamily.SLS)
                    {
                        Material.ProcedureAttributes.Add(new()
                        {
                            Family = Material.MaterialFamily,
                            Attribute = ProcedureAttribute.RecoveringRate,
                            Value = RefreshingRate,
                        });
                    }
                });
                _ = await DatabaseHandler.Instance.SetMaterialWithChildrenAsync(Material);
                // The flag makes the next loaded page reload its data from the database. The saved
                // material is passed back to the previous page under the "material" key.
                AppData.DataChanged = true;
                _ = await ShellNavigator.Instance.GoBackAsync(new()
                {
                    { "material", Material },
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        [RelayCommand]
        private async Task DeleteSelection()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (SelectedAttributeList is not null && SelectedAttributeList.Count > 0)
                {
                    var result = await ShellNavigator.Instance.DisplayAlertAsync(
                        Strings.DialogDeleteItemsHeadline,
                        string.Format(Strings.DialogDeleteItemsFormatedContent, SelectedAttributeList.Count.ToString()),
                        Strings.Delete,
                        Strings.Close
                        );
                    if (result)
                    {
                        List<Material3dAttribute> attributesToKeep = [.. Attributes];
                        // The loop works on a snapshot of the selection, which is cleared
                        // afterwards on the UI thread.
                        IList itemsToDelete = new ArrayList(SelectedAttributeList);
                        for (int i = 0; i < itemsToDelete.Count; i++)
                        {
                            if (itemsToDelete[i] is Material3dAttribute attr)
                            {
                                // List.Remove drops only the first entry equal to each selected
                                // item. Selected objects that are not Material3dAttribute are
                                // skipped.
                                attributesToKeep.Remove(attr);
                            }
                        }
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            SelectedAttributeList.Clear();
                            OnPropertyChanged(nameof(SelectedAttributeList));
                            ObservableCollection<Material3dAttribute> newCollection = [];
                            foreach (Material3dAttribute t in attributesToKeep)
                            {
                                newCollection.Add(t);
                            }
                            Attributes = newCollection;
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        /// <summary>
        /// Adding needs an attribute name and a strictly positive value; a value of 0 keeps the
        /// command disabled.
        /// </summary>
        bool AddAttributeCommand_CanExcecute()
            => AttributeName?.Length > 0 && AttributeValue > 0;

        [RelayCommand(CanExecute = nameof(AddAttributeCommand_CanExcecute))]
        private void AddAttribute()
        {
            try
            {
                SetBusy(true, Dispatcher);
                Material3dAttribute attr = new()
                {
                    Attribute = AttributeName,
                    Value = AttributeValue,
                };
                Attributes.Add(attr);
                OnPropertyChanged(nameof(Attributes));
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            SetBusy(false, Dispatcher);
        }
        [RelayCommand]
        private async Task NewMaterialAttribute()
        {
            string res;
            try
            {
                await SetBusyAsync(true, Dispatcher);
                res = await ShellNavigator.Instance.DisplayPromptAsync(Strings.DialogEnterNameHeadline, Strings.DialogEnterNameContent, Strings.Add, Strings.Close);
                if (!string.IsNullOrEmpty(res) && !MaterialAttributes.Contains(res))
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        MaterialAttributes.Add(res);
                        // Selecting the new name as AttributeName also re-evaluates whether
                        // AddAttribute can execute.
                        AttributeName = MaterialAttributes[^1];
                    });
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        [RelayCommand]
        private Task<bool> SelectColor()
        {
            return !string.IsNullOrEmpty(HexColorCode)
                ? _ = ShellNavigator.Instance.GoToAsync("SelectColorModalPage", new()
                    {
                        { "hcc", HexColorCode },
                    })
                : _ = ShellNavigator.Instance.GoToAsync("SelectColorModalPage");
        }
        #endregion

        /// <summary>
        /// Copies the received material into the editable properties. Setting MaterialFamily first
        /// re-filters the types using the old TypeOfMaterial; the material's own type is assigned
        /// right after, and OnLoadedAsync filters once more with it.
        /// </summary>
        void LoadItemForEdit()
        {
            try
            {
                if (Material is not null)
                {
                    // A preset keeps this view model's new Id, so saving it creates a separate
                    // material.
                    if (!Preset)
                        Id = Material.Id;
                    Name = Material.Name;
                    SKU = Material.SKU;
                    MaterialFamily = Material.MaterialFamily;
                    TypeOfMaterial = Material.TypeOfMaterial;
                    Manufacturer = Material.Manufacturer;
                    // The material comes before the page has loaded its lists: the picker's list is taken from the loaded data.
                    Manufacturers ??= [.. AppData.Manufacturers ?? []];
                    SelectedManufacturer = Manufacturers.FirstOrDefault(m => m?.Id == Manufacturer?.Id);
                    // Price, PackageSize and Unit each recompute PricePerGramm when set. The value
                    // shown at the end uses all three, because Unit is set last of the three.
                    Price = Material.UnitPrice;
                    Density = Material.Density;
                    FactorLiterToKg = Material.FactorLToKg;
                    ObservableCollection<Material3dAttribute> attrs = [];
                    foreach (Material3dAttribute attr in Material.Attributes)
                    {
                        attrs.Add(attr);
                    }
                    Attributes = attrs;
                    // The first RecoveringRate entry supplies RefreshingRate. Without one,
                    // RefreshingRate keeps its current value, 0.3 by default.
                    if (Material.ProcedureAttributes?.Count > 0)
                    {
                        Material3dProcedureAttribute foundMat = Material.ProcedureAttributes?.FirstOrDefault(attr => attr.Attribute == ProcedureAttribute.RecoveringRate);
                        if (foundMat != null)
                        {
                            RefreshingRate = foundMat.Value;
                        }
                    }
                    PackageSize = Material.PackageSize;
                    Unit = Material.Unit;
                    HexColorCode = Material.ColorCode;
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Divides the price by the package size scaled by the unit's factor. For example, Price
        /// 20, PackageSize 2 and factor f give 10/f. Double division does not throw, so a zero
        /// divisor gives Infinity, or NaN when Price is also 0, rather than reaching the catch.
        /// </summary>
        double CalcualtePricePerGramm()
        {
            try
            {
                return Price / (PackageSize * UnitFactor.GetUnitFactor(Unit));
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
                return 0;
            }
        }
        /// <summary>
        /// Rebuilds the family-filtered type list. The current type is captured first so that it
        /// can be matched by Id in the new list. If filtering throws, all types are shown
        /// unfiltered and the error is logged.
        /// </summary>
        void UpdateMaterialTypes(Material3dFamily family)
        {
            try
            {
                Material3dType selected = TypeOfMaterial;
                FilteredMaterialTypes = new((MaterialTypes ?? []).Where(type =>
                {
                    return type.Family == family;
                }));
                // The chosen (or loaded) type is kept when it belongs to the family; otherwise the
                // family's first type is taken. When the family has no types, TypeOfMaterial keeps
                // its previous value, even if that value belongs to another family.
                if (FilteredMaterialTypes.Count > 0)
                {
                    TypeOfMaterial = FilteredMaterialTypes.FirstOrDefault(t => t?.Id == selected?.Id) ?? FilteredMaterialTypes.FirstOrDefault();
                }
            }
            catch (Exception exc)
            {
                ObservableCollection<Material3dType> permittedTypes = [];
                foreach (var t in MaterialTypes)
                {
                    permittedTypes.Add(t);
                }
                FilteredMaterialTypes = permittedTypes;
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Lifyecycle
        /// <summary>
        /// Starts the load on the thread pool without awaiting it, so the Loaded event returns at
        /// once.
        /// </summary>
        public void Pages_Loaded(object sender, EventArgs e)
        { _ = Task.Run(OnLoadedAsync).ConfigureAwait(false); }
        async Task OnLoadedAsync()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                }
                await base.OnLoadedAsync();
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    UpdateMaterialTypes(MaterialFamily);
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc, true);
            }
            await SetBusyAsync(false, Dispatcher);
        }
        #endregion

        #region Overrides
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                if (!IsStartUp)
                {
                    LoadSettings();
                    _ = Task.Run(OnLoadedAsync).ConfigureAwait(false);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion

        #region IQueryAttributable
        /// <summary>
        /// The order matters: Preset is applied before Material so that OnMaterialChanged already
        /// sees it when deciding IsEdit and whether to copy the Id. A manufacturer passed alongside
        /// a material replaces the material's own manufacturer. Values of an unexpected type are
        /// ignored.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("preset", out object p) && p is bool preset)
            {
                Preset = preset;
                OnPropertyChanged(nameof(Preset));
            }
            if (query.TryGetValue("material", out object m) && m is Material3d material)
            {
                Material = material;
                OnPropertyChanged(nameof(Material));
            }
            if (query.TryGetValue("manufacturer", out object mf) && mf is Manufacturer manufacturer)
            {
                Manufacturer = manufacturer;
                OnPropertyChanged(nameof(Manufacturer));
            }
            if (query.TryGetValue("hcc", out object hcc) && hcc is string color)
            {
                HexColorCode = color;
                OnPropertyChanged(nameof(HexColorCode));
            }
        }
        #endregion

        #region Properties

        [ObservableProperty]
        public partial bool HasChanges { get; set; }
        [ObservableProperty]
        public partial bool IsEdit { get; set; }

        [ObservableProperty]
        public partial bool ShowAdditionalAttributes { get; set; } = true;
        /// <summary>
        /// The setting is persisted only for user changes; reads during LoadSettings happen while
        /// IsLoading is true.
        /// </summary>
        partial void OnShowAdditionalAttributesChanged(bool value)
        {

            if (!IsLoading)
            {
                SettingsApp.Material_ShowAdditionalAttributes = value;
                SettingsApp.SaveSetting((setting) => SettingsApp.Material_ShowAdditionalAttributes);
            }
        }

        [ObservableProperty]
        public partial Material3d Material { get; set; }
        /// <summary>
        /// A non-null material without Preset switches into edit mode, while a preset leaves IsEdit
        /// untouched. In both cases the material's values are loaded into the page.
        /// </summary>
        partial void OnMaterialChanged(Material3d value)
        {
            if (!Preset)
                IsEdit = value is not null;
            if (IsEdit || Preset)
            {
                LoadItemForEdit();
            }
        }

        [ObservableProperty]
        public partial Manufacturer Manufacturer { get; set; }
        [ObservableProperty]
        public partial bool Preset { get; set; } = false;
        [ObservableProperty]
        public partial string HexColorCode { get; set; } = string.Empty;
        /// <summary>
        /// Each view model instance starts with a new Guid, which a new material takes on save
        /// unless an edited material's Id replaced it.
        /// </summary>
        [ObservableProperty]
        public partial Guid Id { get; set; } = Guid.NewGuid();
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial string Name { get; set; } = string.Empty;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddAttributeCommand))]
        public partial string AttributeName { get; set; } = string.Empty;
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddAttributeCommand))]
        public partial double AttributeValue { get; set; } = 0;

        [ObservableProperty]
        public partial string SKU { get; set; } = string.Empty;
        [ObservableProperty]
        public partial string SafetyDatasheet { get; set; } = string.Empty;
        [ObservableProperty]
        public partial string TechnicalDatasheet { get; set; } = string.Empty;

        [ObservableProperty]
        public partial Unit Unit { get; set; }
        /// <summary>
        /// The unit's factor is part of the divisor, so a new unit changes the price per gram.
        /// </summary>
        partial void OnUnitChanged(Unit value)
        {
            PricePerGramm = CalcualtePricePerGramm();
        }

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial Manufacturer SelectedManufacturer { get; set; }

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial double PackageSize { get; set; } = 1.0;
        partial void OnPackageSizeChanged(double value)
        {
            // The package size enters the divisor, so the displayed price per gram follows it.
            PricePerGramm = CalcualtePricePerGramm();
        }
        /// <summary>
        /// Only used for SLS materials, where Save stores it as the recovering rate.
        /// </summary>
        [ObservableProperty]
        public partial double RefreshingRate { get; set; } = 0.3;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial double Density { get; set; } = 1.0;
        [ObservableProperty]
        public partial double FactorLiterToKg { get; set; } = 1.0;

        [ObservableProperty]
        public partial Material3dFamily MaterialFamily { get; set; } = Material3dFamily.FDM;
        /// <summary>
        /// A new family re-filters the selectable types and may replace TypeOfMaterial with the
        /// family's first type.
        /// </summary>
        partial void OnMaterialFamilyChanged(Material3dFamily value)
        {
            UpdateMaterialTypes(value);
        }

        [ObservableProperty]
        public partial Material3dType TypeOfMaterial { get; set; }

        [ObservableProperty]
        public partial ObservableCollection<Material3dAttribute> Attributes { get; set; } = [];

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        public partial double Price { get; set; } = 0;
        /// <summary>
        /// The price is the numerator of the price per gram, so the displayed value is recomputed.
        /// </summary>
        partial void OnPriceChanged(double value)
        {
            PricePerGramm = CalcualtePricePerGramm();
        }

        [ObservableProperty]
        public partial double PricePerGramm { get; set; } = 0;

        [ObservableProperty]
        public partial ObservableCollection<Material3dType> FilteredMaterialTypes { get; set; } = [];
        [ObservableProperty]
        public partial ObservableCollection<string> MaterialAttributes { get; set; } = [];

        /// <summary>
        /// A non-generic list of the selected attribute rows. DeleteSelection checks each item's
        /// type before removing it and clears the list afterwards.
        /// </summary>
        [ObservableProperty]
        public partial IList SelectedAttributeList { get; set; } = new ArrayList();
        #endregion
    }
}
