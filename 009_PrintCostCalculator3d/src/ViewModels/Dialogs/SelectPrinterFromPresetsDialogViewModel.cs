/*
 * Lets the user pick a 3D printer from a preset database, with the list narrowed to the printers
 * of one chosen manufacturer. On construction the dialog starts loading on a background thread: it
 * syncs the presets, then fills Printers and builds PrinterViews, then fills Manufacturers and
 * selects the first one, which applies the manufacturer filter. IsBusyCounter is raised and
 * lowered around each load, and IsLoadingPrinters and IsLoadingManufacturers stop overlapping
 * loads of the same list. UI-bound state is changed only through DispatchManager, and failures are
 * logged and shown in a message dialog. Save and cancel hand this instance to the callbacks passed
 * in by the caller.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels.Dialogs
{
    public partial class SelectPrinterFromPresetsDialogViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Manufacturer whose printers pass the filter in FilterPrinters; the first load sets it to
        /// the first manufacturer.
        /// </summary>
        [ObservableProperty]
        private Manufacturer selectedManufacturer;

        /// <summary>
        /// Printer the user picked; the save command is enabled only while this is not null.
        /// </summary>
        [ObservableProperty]
        private Printer3d selectedPrinter;

        /// <summary>
        /// Filtered view over a copy of Printers that the dialog's list binds to; it is rebuilt by
        /// CreateViewInfos.
        /// </summary>
        [ObservableProperty]
        private ICollectionView printerViews;

        /// <summary>
        /// Multi-selection list, starting empty; nothing in this class reads it.
        /// </summary>
        [ObservableProperty]
        private IList selectedPrinters = new ArrayList();

        #endregion

        #region Constructors
        /// <summary>
        /// Shows error message boxes, with this view model as their context.
        /// </summary>
        readonly MahApps.Metro.Controls.Dialogs.IDialogCoordinator _dialogCoordinator;

        /// <summary>
        /// The save and cancel callbacks receive this instance, so the caller can read
        /// SelectedPrinter after the dialog closes.
        /// </summary>
        public SelectPrinterFromPresetsDialogViewModel(
            Action<SelectPrinterFromPresetsDialogViewModel> saveCommand,
            Action<SelectPrinterFromPresetsDialogViewModel> cancelHandler,
            IDialogCoordinator dialogCoordinator
            )
        {
            SaveCommand = new RelayCommand(
                (p) => saveCommand(this),
                (p) => SaveCommand_CanExecute()
                );
            CancelCommand = new RelayCommand((p) => cancelHandler(this));
            _dialogCoordinator = dialogCoordinator;

            // Check for a valid license
            IsLicenseValid = LicenseManager.LicensesIsValid;
            // Keeps IsLicenseValid in step with license changes made after the dialog opened.
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            // Loading is started without awaiting; its exceptions are caught and shown inside
            // LoadDatabaseSettingsAction.
            _ = Task.Run(OnDialogVisibleAsync);
        }

        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            // Double check if the event is invoked.
            if (e is null) return;
            IsLicenseValid = e.IsLicenseValid;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each read of the property returns a new command instance.
        /// </summary>
        public ICommand LoadDatabaseSettingsCommand
        {
            get
            {
                return new RelayCommand(async (p) =>
                {
                    await LoadDatabaseSettingsAction();
                });
            }
        }
        /// <summary>
        /// Printers must be loaded before manufacturers, because choosing the first manufacturer
        /// calls FilterPrinters, which builds the view from Printers. Nested loads raise
        /// IsBusyCounter again, so during LoadPrintersAction it reads 2 and falls back to 0 only
        /// after all three steps finish.
        /// </summary>
        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                await DatabasePresetsHandler.Instance.SyncWithFirebaseAsync();
                await LoadPrintersAction();
                await LoadManufacturersAction();
                LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(SelectPrinterFromPresetsDialogViewModel));
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(ViewModelBase.logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                _ = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, String.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }
        public ICommand LoadManufacturersCommand
        {
            get
            {
                return new RelayCommand(async (p) =>
                {
                    await LoadManufacturersAction();
                });
            }
        }
        private async Task LoadManufacturersAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                // A load is already running, so this call undoes its own increment and leaves,
                // keeping the counter balanced.
                if (IsLoadingManufacturers)
                {
                    await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter--);
                    return;
                }
                // The database call runs on the thread pool, and each UI change is sent back
                // through the dispatcher.
                await Task.Run(async () =>
                {
                    // Set the flag
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        IsLoadingManufacturers = true;
                    });

                    // Async stuff
                    List<Manufacturer> result = await DatabasePresetsHandler.Instance.GetManufacturersWithChildrenAsync();
                    List<Manufacturer> manufacturers = result;

                    // Update UI
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            Manufacturers = new System.Collections.ObjectModel.ObservableCollection<Manufacturer>(manufacturers) ?? new System.Collections.ObjectModel.ObservableCollection<Manufacturer>();
                            // A default is picked only when nothing is selected, so a reload keeps
                            // the user's current manufacturer.
                            if (SelectedManufacturer is null)
                            {
                                SelectedManufacturer = Manufacturers?.FirstOrDefault();
                                FilterPrinters();
                            }

                            IsLoadingManufacturers = false;
                        });
                });
            }
            catch (Exception exc)
            {
                // The flag is cleared on failure; otherwise every later load would return early.
                await DispatchManager.UpdateUIThreadSaveAsync(() => IsLoadingManufacturers = false);
                LogHelper.LogErrorThreadSave(ViewModelBase.logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                _ = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, String.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }

        public ICommand LoadPrintersCommand
        {
            get
            {
                return new RelayCommand(async (p) =>
                {
                    await LoadPrintersAction();
                });
            }
        }
        private async Task LoadPrintersAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                if (IsLoadingPrinters)
                {
                    await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter--);
                    return;
                }
                await Task.Run(async () =>
                {
                    // Set the flag
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        IsLoadingPrinters = true;
                    });

                    // Async stuff
                    List<Printer3d> result = await DatabasePresetsHandler.Instance.GetPrintersWithChildrenAsync();
                    List<Printer3d> printers = result;

                    // Update UI
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            Printers = new System.Collections.ObjectModel.ObservableCollection<Printer3d>(printers) ?? new System.Collections.ObjectModel.ObservableCollection<Printer3d>();
                            // The view is rebuilt over the new list, because it wraps a copy of
                            // Printers and would not see the replacement.
                            CreateViewInfos();

                            IsLoadingPrinters = false;
                        });
                });
            }
            catch (Exception exc)
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() => IsLoadingPrinters = false);
                LogHelper.LogErrorThreadSave(ViewModelBase.logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                _ = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, String.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }

        public ICommand OnSelectedManufacturerChangedCommand
        {
            get
            {
                return new RelayCommand((p) => OnSelectedManufacturerChangedAction(p));
            }
        }
        /// <summary>
        /// Reacts only when given SelectionChangedEventArgs, as a bound selection event passes
        /// them; any other parameter applies no filter.
        /// </summary>
        private void OnSelectedManufacturerChangedAction(object parameter)
        {
            try
            {
                DispatchManager.UpdateUIThreadSave(() => { IsBusyCounter++; });
                if (parameter is not SelectionChangedEventArgs)
                {
                    return;
                }
                // ReLoad the views
                FilterPrinters();
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(ViewModelBase.logger, String.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
            DispatchManager.UpdateUIThreadSave(() => { IsBusyCounter--; });
        }

        public ICommand SaveCommand { get; }
        /// <summary>
        /// Re-evaluated whenever the command system queries it; a null SelectedPrinter keeps Save
        /// disabled.
        /// </summary>
        private bool SaveCommand_CanExecute()
        {
            return SelectedPrinter is not null;
        }

        public ICommand CancelCommand { get; }
        #endregion

        #region Methods
        /// <summary>
        /// The view wraps a list copied from Printers, so later changes to Printers show up only
        /// after this runs again.
        /// </summary>
        void CreateViewInfos()
        {
            DispatchManager.UpdateUIThreadSave(() =>
            {
                PrinterViews = new CollectionViewSource() { Source = Printers.ToList<Printer3d>() }.View;
            });
        }

        /// <summary>
        /// The view is created first if needed; it is then refreshed, and a filter is set on the
        /// default view of PrinterViews.
        /// </summary>
        void FilterPrinters()
        {
            if (PrinterViews is null)
            {
                CreateViewInfos();
            }
            PrinterViews?.Refresh();
            ICollectionView view = CollectionViewSource.GetDefaultView(PrinterViews);
            view.Filter = o =>
            {
                if (o is not Printer3d printer) return false;
                // When a printer has a manufacturer, Equals decides. When it has none, the name
                // comparison becomes null == SelectedManufacturer?.Name, so such a printer shows
                // only when no manufacturer is selected or the selected one has no name.
                return printer.Manufacturer?.Equals(SelectedManufacturer) ?? printer.Manufacturer?.Name == SelectedManufacturer?.Name;
            };
        }

        /// <summary>
        /// Runs on the thread pool from the constructor and performs the full sync-and-load
        /// sequence.
        /// </summary>
        async Task OnDialogVisibleAsync()
        {
            await LoadDatabaseSettingsAction();
        }
        #endregion
    }
}
