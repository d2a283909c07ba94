/*
 * Loads preset manufacturers, material types, materials and printers from the presets database and
 * shows each as a sorted, grouped view on a settings page. It also lets the user sync those
 * presets from Firebase. Every action fetches on a worker task and hands results to the UI thread
 * through DispatchManager, which replaces the collection and rebuilds its view. IsBusyCounter is
 * shared: each action that passes its guard increments it on entry and decrements it after its
 * catch, so parallel and nested actions stack and unwind. The two Firebase options are read while
 * IsLoading is set, and their change handlers write user edits back to the settings store.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Print3d.SQLite.MaterialAdditions;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class SettingsGlobalConfigurationViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Set once in the constructor; this view model is passed as the dialog context whenever an
        /// exception message is shown.
        /// </summary>
        private readonly MahApps.Metro.Controls.Dialogs.IDialogCoordinator _dialogCoordinator;

        /// <summary>
        /// Generated as the Progress property; in the code here it is only set by
        /// OnProgressUpdateAction.
        /// </summary>
        [ObservableProperty]
        int progress;
        /// <summary>
        /// Starts true, the same value LoadDatabaseSettingsAction passes as the last argument when
        /// reading this setting, so the page shows true before and without a stored value.
        /// </summary>
        [ObservableProperty]
        bool syncOnStartup = true;
        [ObservableProperty]
        bool clearPresetsBeforeSyncing;
        [ObservableProperty]
        Manufacturer selectedManufacturer;
        /// <summary>
        /// Starts as an empty list rather than null; the same holds for the other three
        /// multi-selection lists.
        /// </summary>
        [ObservableProperty]
        IList selectedManufacturers = new ArrayList();
        /// <summary>
        /// Replaced with a new view instance by CreateManufacturerViewInfos on every load instead
        /// of being refreshed in place.
        /// </summary>
        [ObservableProperty]
        ICollectionView manufacturerViews;
        [ObservableProperty]
        Material3dType selectedMaterialType;
        [ObservableProperty]
        IList selectedMaterialTypes = new ArrayList();
        [ObservableProperty]
        ICollectionView materialTypesViews;
        [ObservableProperty]
        Material3d selectedMaterial;
        [ObservableProperty]
        IList selectedMaterials = new ArrayList();
        [ObservableProperty]
        ICollectionView materialViews;
        [ObservableProperty]
        Printer3d selectedPrinter;
        [ObservableProperty]
        IList selectedPrinters = new ArrayList();
        [ObservableProperty]
        ICollectionView printerViews;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsGlobalConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public SettingsGlobalConfigurationViewModel(MahApps.Metro.Controls.Dialogs.IDialogCoordinator instance)
        {
            _dialogCoordinator = instance;
        }
        #endregion

        #region ICommands
        public ICommand LoadDatabaseSettingsCommand { get => new RelayCommand(async (p) => { await LoadDatabaseSettingsAction(); }); }
        /// <summary>
        /// Entry point for a full page refresh: it loads all four preset lists in parallel, then
        /// reads the two Firebase options, wrapping the whole run in one IsBusyCounter increment
        /// and decrement.
        /// </summary>
        async Task LoadDatabaseSettingsAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                // The four loads run concurrently; a load whose own loading flag is already set
                // returns at once, so its part of WhenAll finishes without reloading. Counter
                // trace from zero: this method goes to 1, the four loads raise it to 5, each drops
                // one, and the final step below returns it to 0.
                await Task.WhenAll([
                    LoadManufacturersAction(),
                    LoadMaterialTypesAction(),
                    LoadMaterialsAction(),
                    LoadPrintersAction()
                    ]);
                // The settings read runs on a worker task, and only the property assignments are
                // marshalled back to the UI thread.
                await Task.Run(async () =>
                {
                    Dictionary<ApplicationSettingsKey, object> settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync([
                        ApplicationSettingsKey.Firebase_SyncOnStartup,
                        ApplicationSettingsKey.Firebase_ClearPresetsBeforeSyncing
                    ]);
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // While IsLoading is true, OnSyncOnStartupChanged and
                            // OnClearPresetsBeforeSyncingChanged return early, so values just read
                            // from the database are not written straight back.
                            IsLoading = true;
                            // The last arguments, true here and false on the next line, match the
                            // initial values of the two fields.
                            SyncOnStartup = DatabaseHandler.GetSettingsObject<bool>(settings, ApplicationSettingsKey.Firebase_SyncOnStartup, true);
                            ClearPresetsBeforeSyncing = DatabaseHandler.GetSettingsObject<bool>(settings, ApplicationSettingsKey.Firebase_ClearPresetsBeforeSyncing, false);
                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated,
                                nameof(SettingsGlobalConfigurationViewModel)
                                );
                        }
                        catch (Exception exc)
                        {
                            // IsLoading must be cleared on failure too, otherwise later user edits
                            // to the two options would never be persisted.
                            IsLoading = false;
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                            EventManager.Instance.LogError(exc);
                        }
                    });
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            // Runs after the catch, so the increment above is undone whether the loads succeed or
            // throw.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }

        public ICommand LoadManufacturersCommand { get => new RelayCommand(async (p) => { await LoadManufacturersAction(); }); }
        /// <summary>
        /// The four load methods share one pattern: a guard flag, a counter increment, a
        /// worker-task fetch, a UI-thread swap of the collection and view, and then cleanup after
        /// the catch.
        /// </summary>
        async Task LoadManufacturersAction()
        {
            // This return comes before the counter increment, so a skipped call leaves
            // IsBusyCounter unchanged.
            if (IsLoadingManufacturers)
                return;
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                // The flag is set and cleared off the UI dispatcher here, unlike materials and
                // printers; it is cleared when the load completes, and again after the catch.
                IsLoadingManufacturers = true;
                await Task.Run(async () =>
                {
                    // Fetches manufacturers together with their child records in one call, off the
                    // UI thread.
                    List<Manufacturer> manufacturers = await DatabasePresetsHandler.Instance.GetManufacturersWithChildrenAsync();
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        Manufacturers = new ObservableCollection<Manufacturer>(manufacturers) ?? [];
                        // Must follow the assignment above, because the view is built from a copy
                        // of Manufacturers taken at this moment.
                        CreateManufacturerViewInfos();
                    });
                    IsLoadingManufacturers = false;
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            // Clearing the flag here as well means a failed load does not block later loads.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsLoadingManufacturers = false;
                IsBusyCounter--;
            });
        }

        public ICommand LoadMaterialTypesCommand { get => new RelayCommand(async (p) => { await LoadMaterialTypesAction(); }); }
        /// <summary>
        /// Same flow as LoadManufacturersAction, but for material types.
        /// </summary>
        async Task LoadMaterialTypesAction()
        {
            if (IsLoadingMaterialTypes)
                return;
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });

                // Set outside the dispatcher and cleared inside the worker task, and again after
                // the catch.
                IsLoadingMaterialTypes = true;
                await Task.Run(async () =>
                {
                    List<Material3dType> materialTypes = await DatabasePresetsHandler.Instance.GetMaterialTypesWithChildrenAsync();
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        MaterialTypes = new ObservableCollection<Material3dType>(materialTypes) ?? [];
                        CreateMaterialTypesViewInfos();
                    });
                    IsLoadingMaterialTypes = false;
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsLoadingMaterialTypes = false;
                IsBusyCounter--;
            });
        }

        public ICommand LoadMaterialsCommand { get => new RelayCommand(async (p) => { await LoadMaterialsAction(); }); }
        /// <summary>
        /// Unlike the two loads above, this method sets and clears its guard flag on the UI
        /// dispatcher.
        /// </summary>
        async Task LoadMaterialsAction()
        {
            if (IsLoadingMaterials)
                return;
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });

                // The flag is set only after the counter increment has been dispatched; a second
                // call made before this runs can still pass the guard.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsLoadingMaterials = true;
                });
                await Task.Run(async () =>
                {
                    List<Material3d> materials = await DatabasePresetsHandler.Instance.GetMaterialsWithChildrenAsync();
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        Materials = new ObservableCollection<Material3d>(materials) ?? [];
                        CreateMaterialsViewInfos();
                        // Cleared together with the collection swap, so the flag turns false only
                        // once the new view exists.
                        IsLoadingMaterials = false;
                    });
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsLoadingMaterials = false;
                IsBusyCounter--;
            });
        }

        public ICommand LoadPrintersCommand { get => new RelayCommand(async (p) => { await LoadPrintersAction(); }); }
        /// <summary>
        /// Same dispatcher-based flag handling as LoadMaterialsAction, applied to printers.
        /// </summary>
        async Task LoadPrintersAction()
        {
            if (IsLoadingPrinters)
                return;
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });

                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsLoadingPrinters = true;
                });
                await Task.Run(async () =>
                {
                    List<Printer3d> printers = await DatabasePresetsHandler.Instance.GetPrintersWithChildrenAsync();
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        Printers = new ObservableCollection<Printer3d>(printers) ?? [];
                        CreatePrintersViewInfos();
                        IsLoadingPrinters = false;
                    });
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsLoadingPrinters = false;
                IsBusyCounter--;
            });
        }

        public ICommand SyncWithFirebaseCommand { get => new RelayCommand(async (p) => { await SyncWithFirebaseAction(); }, (p) => { return SyncWithFirebaseCommand_CanExecute(); }); }
        /// <summary>
        /// The command is disabled while any counted action is in progress or a sync is running, so
        /// a sync cannot start alongside a load.
        /// </summary>
        private bool SyncWithFirebaseCommand_CanExecute()
        {
            return !IsBusy && !IsSyncing;
        }

        /// <summary>
        /// Optionally clears the preset tables, syncs the presets from Firebase, then reloads the
        /// whole page so the views show the synced data.
        /// </summary>
        async Task SyncWithFirebaseAction()
        {
            // This guard is separate from CanExecute, so a direct call during a sync also returns
            // without effect.
            if (IsSyncing)
                return;
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsSyncing = true;
                });
                await Task.Run(async () =>
                {
                    // The clear is decided first by reading ClearPresetsBeforeSyncing at that
                    // moment, off the UI thread, and the sync runs afterwards.
                    if (ClearPresetsBeforeSyncing)
                    {
                        DatabasePresetsHandler.Instance.GetTableMappings();
                        // Clearing happens before the sync so that only freshly synced presets
                        // remain.
                        await DatabasePresetsHandler.Instance.TryClearAllTableAsync();
                    }
                    await DatabasePresetsHandler.Instance.SyncWithFirebaseAsync();
                    // This nested reload stacks on the sync's own increment, so the counter peaks
                    // at 6: 1 for the sync, 1 for the settings load and 4 for the preset loads.
                    await LoadDatabaseSettingsAction();
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        // IsSyncing is reset here on the success path, and again after the catch
                        // below so an exception inside the task does not block further syncs.
                        IsSyncing = false;
                    });
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsSyncing = false;
                IsBusyCounter--;
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds a sorted and grouped view over a snapshot list of the current Manufacturers;
        /// later changes to the collection are not shown until this runs again.
        /// </summary>
        void CreateManufacturerViewInfos()
        {
            DispatchManager.UpdateUIThreadSave(() =>
            {
                // ToList creates a new list, so the view is detached from the ObservableCollection
                // and does not track its adds or removes.
                ManufacturerViews = new CollectionViewSource
                {
                    Source = Manufacturers.ToList()
                }.View;
                // The sort and group keys are plain strings here, unlike the materials and
                // printers views, which use nameof, so they must be kept in line with the
                // Manufacturer property names by hand.
                ManufacturerViews.SortDescriptions.Add(
                    new SortDescription("Name", ListSortDirection.Ascending)
                    );
                // The list is split into groups by the IsActive value, and the name sort applies
                // within each group.
                ManufacturerViews.GroupDescriptions.Add(
                    new PropertyGroupDescription("IsActive")
                    );
            });
        }

        /// <summary>
        /// Material types are sorted by the Material property and grouped by Family, both named by
        /// string.
        /// </summary>
        void CreateMaterialTypesViewInfos()
        {
            DispatchManager.UpdateUIThreadSave(() =>
            {
                MaterialTypesViews = new CollectionViewSource
                {
                    Source = MaterialTypes.ToList()
                }.View;
                MaterialTypesViews.SortDescriptions.Add(
                    new SortDescription("Material", ListSortDirection.Ascending)
                    );
                MaterialTypesViews.GroupDescriptions.Add(
                    new PropertyGroupDescription("Family")
                    );
            });
        }

        /// <summary>
        /// Same view setup as the others, but the keys come from nameof, so a renamed property
        /// causes a compile error rather than an empty sort.
        /// </summary>
        void CreateMaterialsViewInfos()
        {
            DispatchManager.UpdateUIThreadSave(() =>
            {
                MaterialViews = new CollectionViewSource
                {
                    Source = Materials.ToList()
                }.View;
                MaterialViews.SortDescriptions.Add(
                    new SortDescription(nameof(Material3d.Name), ListSortDirection.Ascending)
                    );
                MaterialViews.GroupDescriptions.Add(
                    new PropertyGroupDescription(nameof(Material3d.MaterialFamily))
                    );
            });
        }

        /// <summary>
        /// Printers are grouped by their MaterialType and sorted by name within each group.
        /// </summary>
        void CreatePrintersViewInfos()
        {
            DispatchManager.UpdateUIThreadSave(() =>
            {
                PrinterViews = new CollectionViewSource
                {
                    Source = Printers.ToList()
                }.View;
                PrinterViews.SortDescriptions.Add(
                    new SortDescription(nameof(Printer3d.Name), ListSortDirection.Ascending)
                    );
                PrinterViews.GroupDescriptions.Add(
                    new PropertyGroupDescription(nameof(Printer3d.MaterialType))
                    );
            });
        }

        /// <summary>
        /// Copies the reported value into Progress so bindings to it update.
        /// </summary>
        void OnProgressUpdateAction(int progress)
        {
            Progress = progress;
        }

        /// <summary>
        /// Called when the view is shown. It reloads settings and presets on a worker task, then
        /// raises a change for IsLicenseValid on the UI thread so its bindings read it again.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    OnPropertyChanged(nameof(IsLicenseValid));
                });
            });
        }
        public void OnViewHide()
        {
        }
        #endregion

        #region PartialMethods

        /// <summary>
        /// Generated hook for SyncOnStartup. A change made by the user is saved to the settings
        /// store, while one made during a load is skipped.
        /// </summary>
        partial void OnSyncOnStartupChanged(bool value)
        {
            if (IsLoading)
                return;
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Firebase_SyncOnStartup, value);
        }


        /// <summary>
        /// Same rule as OnSyncOnStartupChanged; the saved value is what the sync action reads to
        /// decide whether to clear the tables first.
        /// </summary>
        partial void OnClearPresetsBeforeSyncingChanged(bool value)
        {
            if (IsLoading)
                return;
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Firebase_ClearPresetsBeforeSyncing, value);
        }
        #endregion
    }
}
