/*
 * A modal view model for choosing a material and a usage fraction, either to edit an existing
 * material usage or to create a new one, and then to hand the result back to the calling page.
 * Navigation query values set MaterialUsage, Material and TargetPrinter. Setting a usage switches
 * to edit mode and copies its fields into the editable properties. Setting a printer narrows
 * AvailableMaterials to that printer's material family. Refresh and the load path rebuild that
 * list and keep the current selection while its Id is still listed. Save writes the usage and
 * returns it under the "material-usage" key.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Singleton;
using System.Collections;
using System.Collections.ObjectModel;
using TelmeNia.Maui;
using SQLite3d = TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class NewMaterialUsageModalPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties
        [ObservableProperty]
        public bool hasChanges;

        [ObservableProperty]
        public bool isEdit;

        [ObservableProperty]
        public bool askOnLeaving = true;

        [ObservableProperty]
        public bool useVolumeForCalculation = true;

        [ObservableProperty]
        public SQLite3d.Material3dUsage? materialUsage;

        /// <summary>
        /// Both Material and PercentageUsage notify SaveCommand, so the Save button's enabled state
        /// is rechecked whenever either of them changes.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        SQLite3d.Material3d? material;

        [ObservableProperty]
        SQLite3d.Printer3d? targetPrinter;

        [ObservableProperty]
        bool materialsFound;

        /// <summary>
        /// A fresh Id is created for each instance and is used when a new usage is saved.
        /// LoadItemForEdit overwrites it with the edited usage's Id.
        /// </summary>
        [ObservableProperty]
        Guid id = Guid.NewGuid();

        /// <summary>
        /// Starts at 1, the top of the range SaveCommand_CanExcecute accepts.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
        double percentageUsage = 1;

        [ObservableProperty]
        public IList selectedAttributeList = new ArrayList();
        #endregion

        #region Collections
        [ObservableProperty]
        public ObservableCollection<SQLite3d.Material3d>? availableMaterials = [];
        #endregion

        #region Constructor
        public NewMaterialUsageModalPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            LoadSettings();

            // AvailableMaterials gets its own collection built from Materials instead of sharing
            // it. A null Materials gives an empty list, and OnAvailableMaterialsChanged then sets
            // MaterialsFound to false.
            if (Materials is not null)
            {
                ObservableCollection<SQLite3d.Material3d> mats = [];
                foreach (SQLite3d.Material3d mat in Materials)
                    mats.Add(mat);
                AvailableMaterials = mats;
            }
            else
                AvailableMaterials = [];
        }
        #endregion

        #region Methods
        #region AsyncTasks
        [RelayCommand]
        async Task Refresh()
        {
            try
            {
                await SetBusyAsync(busy: true, Dispatcher).ConfigureAwait(false);
                await LoadMaterialsFromDatabase().ConfigureAwait(false);

                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Matching by Id instead of by reference keeps the user's choice across a
                    // reload. If that Id is gone, or nothing was chosen, the first material is
                    // taken.
                    Material = Materials?.FirstOrDefault(m => m?.Id == Material?.Id) ?? Materials?.FirstOrDefault();
                    if (TargetPrinter is not null)
                    {
                        ObservableCollection<SQLite3d.Material3d> mats = [];
                        foreach (SQLite3d.Material3d mat in Materials.Where(m => m.MaterialFamily == TargetPrinter.MaterialType))
                            mats.Add(mat);
                        AvailableMaterials = mats;
                    }
                    // The choice is checked again against the filtered list. For example, if the
                    // chosen material's family differs from the printer's MaterialType, the first
                    // material in that family replaces it.
                    Material = AvailableMaterials?.FirstOrDefault(m => m?.Id == Material?.Id) ?? AvailableMaterials?.FirstOrDefault();
                }).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // This runs outside the try block, so the busy state and the refresh indicator are
            // cleared even when loading fails.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }).ConfigureAwait(false);
        }

        bool SaveCommand_CanExcecute()
        {
            // For example, 0.5 and 1 pass, while 0, a negative value or 1.2 fail.
            return Material is not null && PercentageUsage <= 1 && PercentageUsage > 0;
        }
        [RelayCommand(CanExecute = nameof(SaveCommand_CanExcecute))]
        async Task Save()
        {
            try
            {
                await SetBusyAsync(busy: true, Dispatcher).ConfigureAwait(false);
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // In edit mode the usage received through navigation is changed in place.
                    // Otherwise a new usage is built with this view model's Id.
                    if (IsEdit && MaterialUsage is not null)
                    {
                        MaterialUsage.Material = Material;
                        MaterialUsage.PercentageValue = PercentageUsage;
                    }
                    else
                    {
                        // Assigning MaterialUsage runs OnMaterialUsageChanged, which sets IsEdit
                        // and copies the new usage's values back into the editable properties.
                        MaterialUsage = new()
                        {
                            Id = Id,
                            Material = Material,
                            PercentageValue = PercentageUsage,
                        };
                    }
                }, false).ConfigureAwait(false);
                // The usage goes back under the same key that ApplyQueryAttributes reads, so the
                // previous page can pick it up.
                await ShellNavigator.Instance.GoBackAsync(
                    new Dictionary<string, object?>()
                    {
                        { "material-usage", MaterialUsage }
                    }).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // This sits outside the try block, so the busy state is released even if saving or
            // navigation throws.
            await SetBusyAsync(busy: false, Dispatcher).ConfigureAwait(false);
        }

        /// <summary>
        /// Copies the usage's Id, Material and Percentage into the bound properties so that the
        /// form shows the item being edited.
        /// </summary>
        void LoadItemForEdit()
        {
            try
            {
                if (MaterialUsage is not null)
                {
                    Id = MaterialUsage.Id;
                    Material = MaterialUsage.Material;
                    PercentageUsage = MaterialUsage.Percentage;
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Helper
        public void Pages_Loaded(object sender, System.EventArgs e)
        {
            // Runs without awaiting, so the event handler returns at once. OnLoadedAsync catches
            // and logs its own errors.
            Task.Run(OnLoadedAsync);
        }

        async Task OnLoadedAsync()
        {
            try
            {
                // When AppData.DataChanged is set, a full refresh replaces the normal load. The
                // flag is then cleared and the time recorded, so later loads skip the reload until
                // the data changes again.
                if (AppData.DataChanged)
                {
                    await Task.Run(Refresh).ConfigureAwait(false);
                    AppData.LastRefresh = DateTime.Now;
                    AppData.DataChanged = false;
                    return;
                }
                await base.OnLoadedAsync();
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // This is the same printer-family filter and Id-based reselection that Refresh
                    // applies after a reload.
                    if (TargetPrinter is not null)
                    {
                        ObservableCollection<SQLite3d.Material3d> mats = [];
                        foreach (SQLite3d.Material3d mat in Materials.Where(m => m.MaterialFamily == TargetPrinter.MaterialType))
                            mats.Add(mat);
                        AvailableMaterials = mats;
                    }
                    Material = AvailableMaterials?.FirstOrDefault(m => m?.Id == Material?.Id) ?? AvailableMaterials?.FirstOrDefault();
                }).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Busy is set before any work starts. The block dispatched at the end clears it
                // again.
                SetBusy(busy: true, Dispatcher);
                // On the first appearance the settings and the load step are skipped; the
                // constructor has already called LoadSettings.
                if (!IsStartUp)
                {
                    LoadSettings();
                    Task.Run(OnLoadedAsync);
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Runs even after an exception. The background OnLoadedAsync started above may still
            // be running when busy is cleared here.
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(busy: false);
            });
        }
        #endregion

        #region ApplyQueryAttributes
        /// <summary>
        /// Each key is applied only when it is present and holds the expected type, and anything
        /// else is ignored. The usage is read first, so a separately passed material overrides the
        /// one LoadItemForEdit copied. The printer is read last, so its filter applies.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("material-usage", out object? selectedUsageArg))
            {
                if (selectedUsageArg is SQLite3d.Material3dUsage usage)
                {
                    MaterialUsage = usage;
                    // The generated setter raises the change only when the value differs. This
                    // call raises it again even if the same instance was passed.
                    OnPropertyChanged(nameof(MaterialUsage));
                }
            }
            if (query.TryGetValue("material", out object? selectedMaterialArg))
            {
                if (selectedMaterialArg is SQLite3d.Material3d material)
                {
                    Material = material;
                    OnPropertyChanged(nameof(Material));
                }
            }
            if (query.TryGetValue("printer", out object? selectedPrinterArg))
            {
                if (selectedPrinterArg is SQLite3d.Printer3d printer)
                {
                    TargetPrinter = printer;
                    OnPropertyChanged(nameof(TargetPrinter));
                }
            }
        }
        #endregion

        #region Events
        #region OnChanged
        /// <summary>
        /// While IsLoading is true the value is not persisted. Otherwise it is stored in
        /// SettingsApp and saved.
        /// </summary>
        partial void OnUseVolumeForCalculationChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.General_UseVolumeInsteadOfWeight = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.General_UseVolumeInsteadOfWeight);
            }
        }
        partial void OnMaterialUsageChanged(SQLite3d.Material3dUsage? value)
        {
            // A null usage clears edit mode, so a later Save creates a new usage.
            IsEdit = value is not null;
            if (IsEdit)
                LoadItemForEdit();
        }
        partial void OnMaterialChanged(SQLite3d.Material3d? value)
        {
        }
        /// <summary>
        /// A null printer restores the full, unfiltered material list.
        /// </summary>
        partial void OnTargetPrinterChanged(SQLite3d.Printer3d? value)
        {
            if (value is not null)
            {
                ObservableCollection<SQLite3d.Material3d> mats = [];
                foreach (SQLite3d.Material3d mat in (Materials ?? []).Where(m => m.MaterialFamily == value.MaterialType))
                    mats.Add(mat);
                AvailableMaterials = mats;
            }
            else
            {
                ObservableCollection<SQLite3d.Material3d> mats = [];
                foreach (SQLite3d.Material3d mat in Materials ?? [])
                    mats.Add(mat);
                AvailableMaterials = mats;
            }
        }
        partial void OnAvailableMaterialsChanged(ObservableCollection<SQLite3d.Material3d>? value)
        {
            // A null collection gives false as well, because a lifted comparison with null yields
            // false.
            MaterialsFound = value?.Count > 0;
        }
        #endregion
        #endregion
        #endregion
    }
}
