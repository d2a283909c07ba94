/*
 * Backs a WPF printer list page. It loads 3D printers from the shared database handler and wraps
 * each one in a grouped, sortable view item. Add, edit, duplicate, delete and maintenance commands
 * run through MahApps dialogs or a child window. After each database write, the page calls
 * LoadPrintersAction, which rebuilds the whole view through CreateViewInfos instead of patching
 * it. Work runs in thread-pool tasks, while bound state is changed through DispatchManager on the
 * UI thread. IsBusyCounter is raised and lowered in pairs so that nested loads stack, and
 * IsLoading stops a setting just read from the database from being written straight back.
 */
using TelmeNia.Print3d.Enums;
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.IconPacks;
using MahApps.Metro.SimpleChildWindow;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.ViewModels.Dialogs;
using PrintCostCalculator3d.Views.Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using EventManager = PrintCostCalculator3d.Models.EventLogger.EventManager;

namespace PrintCostCalculator3d.ViewModels.Printing3d
{
    public partial class PrinterViewModel : ViewModelBase
    {
        #region Private

        /// <summary>
        /// Used for every message box and metro dialog in this class. The view model itself is
        /// passed as the dialog context, and MahApps uses that context to find the window that
        /// hosts the dialog.
        /// </summary>
        readonly MahApps.Metro.Controls.Dialogs.IDialogCoordinator _dialogCoordinator;
        /// <summary>
        /// The toolkit generates a public PrinterViews property from this field. CreateViewInfos
        /// replaces the whole view on every reload, so settings made on the previous view object
        /// are not kept.
        /// </summary>
        [ObservableProperty]
        ICollectionView printerViews;

        /// <summary>
        /// The item the list reports as current. EditSelectedPrinterAction edits its Printer, and
        /// both edit log messages take the old name from it.
        /// </summary>
        [ObservableProperty]
        PrinterViewInfo selectedPrinterView;

        /// <summary>
        /// The multi-selection from the list, held as a non-generic list of PrinterViewInfo items.
        /// DeleteSelectedPrintersAction copies it before deleting, and the edit command needs
        /// exactly one entry in it.
        /// </summary>
        [ObservableProperty]
        IList selectedPrintersView = new ArrayList();

        /// <summary>
        /// Chooses the list item layout. OnListViewItemTemplateChanged stores it as a setting, and
        /// LoadDatabaseSettingsAction reads it back.
        /// </summary>
        [ObservableProperty]
        bool listViewItemTemplate = true;

        /// <summary>
        /// Each change runs OnSearchPrinterChanged, which installs a new filter on PrinterViews.
        /// </summary>
        [ObservableProperty]
        string searchPrinter = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Receives the dialog coordinator that every command uses. The constructor only wires
        /// events and registers for refreshes; it loads no data itself.
        /// </summary>
        public PrinterViewModel(MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialog)
        {
            _dialogCoordinator = dialog;
            // Seeds the license flag from the current state, so bindings have a value before the
            // first change event arrives.
            IsLicenseValid = LicenseManager.LicensesIsValid;
            // Subscribes to a static event, so later license changes update IsLicenseValid through
            // the handler below.
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;

            // Register on refresh action
            DatabaseHandler.Instance.Delegates.Add(
                async () => await LoadDatabaseSettingsAction().ConfigureAwait(true)
            );

            LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventViewInitFormated, GetType().Name));
        }
        #endregion

        #region PropertyChanged
        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            // Ignores events that have no arguments instead of throwing, and keeps the previous
            // flag.
            if (e == null) return;
            IsLicenseValid = e.IsLicenseValid;
        }
        #endregion

        #region Commands
        public System.Windows.Input.ICommand LoadDatabaseSettingsCommand
        {
            // Each read of the property builds a new RelayCommand. The async lambda starts the
            // load without blocking the caller, and errors are handled inside the action.
            get { return new RelayCommand(async (p) => await LoadDatabaseSettingsAction().ConfigureAwait(true)); }
        }
        /// <summary>
        /// Full page refresh: loads printers first, then the list-layout setting. IsBusyCounter
        /// stays raised across both steps, so a busy indicator stays on the whole time.
        /// </summary>
        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                // The counter is bound UI state, so it is changed only through the dispatcher. The
                // matching decrement comes after the try/catch, so it runs whether the refresh
                // succeeds or its error is handled.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                }).ConfigureAwait(true);

                // LoadPrintersAction raises and lowers the counter on its own. Starting from 0,
                // the counter reads 2 during this step and 1 again afterwards. That loader catches
                // its own errors, so a failed printer load does not stop the settings read below.
                await Task.WhenAll(new List<Task>() { LoadPrintersAction() });

                // The settings query runs on the thread pool; only the assignment is sent back to
                // the UI thread.
                await Task.Run(async () =>
                {
                    // Asks for this one key only. The result is a dictionary keyed by setting,
                    // from which GetSettingsObject picks the value.
                    Dictionary<ApplicationSettingsKey, object> settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(
                        new()
                        {
                            ApplicationSettingsKey.Calculation_ListViewItemTemplate,
                        });
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // IsLoading is raised around the assignment so
                            // OnListViewItemTemplateChanged sees it and does not write the value
                            // it just read back to the database. It is lowered again before the
                            // log call.
                            IsLoading = true;
                            // true is passed alongside the key, the same value the field starts
                            // with.
                            ListViewItemTemplate = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Calculation_ListViewItemTemplate, true);
                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, "PrinterViewModel");
                        }
                        catch (Exception ex)
                        {
                            // Errors in this UI-thread part are caught and logged here. They do
                            // not reach the outer catch, so no dialog is shown for them.
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                            EventManager.Instance.LogError(ex);
                        }
                    }).ConfigureAwait(true);
                }).ConfigureAwait(true);
            }
            catch (Exception exc)
            {
                // Failures elsewhere in the refresh are logged to the logger and the event list,
                // then shown to the user in a message dialog.
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this,
                                Strings.DialogExceptionHeadline,
                                string.Format(Strings.DialogExceptionFormatedContent, exc.Message)).ConfigureAwait(true); ;
            }
            // Runs after the try/catch, so the increment at the start is matched whether the
            // refresh succeeded or failed.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            }).ConfigureAwait(true);
        }

        public System.Windows.Input.ICommand LoadPrintersCommand
        {
            // The loader guards itself against overlapping runs through IsLoadingPrinters.
            get { return new RelayCommand(async (p) => await LoadPrintersAction().ConfigureAwait(true)); }
        }

        /// <summary>
        /// Replaces Printers with a fresh database read that includes child records, then rebuilds
        /// PrinterViews from it. Every add, edit, duplicate and delete path calls it afterwards
        /// inside Task.Run.
        /// </summary>
        private async Task LoadPrintersAction()
        {
            try
            {
                // The counter goes up before the in-progress check, so the early return below has
                // to lower it itself.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                }).ConfigureAwait(true);
                // This early return runs its own decrement, so the busy
                // counter stays balanced.
                if (IsLoadingPrinters)
                {
                    // A call made while a load is still marked as running returns here without
                    // reading the database.
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        IsBusyCounter--;
                    }).ConfigureAwait(true);
                    return;
                }
                await Task.Run(async () =>
                {
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        // Set on the UI thread from inside the background task, so the load counts
                        // as running only once this dispatch has finished.
                        IsLoadingPrinters = true;
                    }).ConfigureAwait(true);

                    // Reads printers with their child records in one call. Doing this on a
                    // background thread keeps the UI responsive while it runs.
                    List<Printer3d> printers = await DatabaseHandler.Instance.GetPrintersWithChildrenAsync().ConfigureAwait(true);

                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        // Printers gets a new collection object built from the result, and
                        // CreateViewInfos then builds the view items from it. Both happen in one
                        // UI dispatch, so the list and its view change together.
                        Printers = new(printers) ?? new();
                        CreateViewInfos();

                        // Cleared here on success; if the load throws, the catch below clears it.
                        IsLoadingPrinters = false;
                    }).ConfigureAwait(true);
                }).ConfigureAwait(true);
            }
            catch (Exception exc)
            {
                // Clears the in-progress flag on failure, so the guard above does not block later
                // loads.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsLoadingPrinters = false;
                }).ConfigureAwait(true);
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                // After logging, the user sees the exception message in a dialog.
                await _dialogCoordinator.ShowMessageAsync(this,
                                Strings.DialogExceptionHeadline,
                                string.Format(Strings.DialogExceptionFormatedContent, exc.Message)).ConfigureAwait(true);
            }
            // Lowers the counter on both the success and the error path, matching the increment at
            // the top.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            }).ConfigureAwait(true);
        }

        public System.Windows.Input.ICommand AddNewPrinterCommand
        {
            get { return new RelayCommand(async (p) => await AddNewPrinterAction().ConfigureAwait(true)); }
        }
        /// <summary>
        /// Shows the new-printer form as a metro dialog inside the host window. Saving happens in
        /// the callback given to the dialog view model, not in this method, which returns once the
        /// dialog has been shown.
        /// </summary>
        private async Task AddNewPrinterAction()
        {
            try
            {
                CustomDialog _dialog = new();
                _dialog.Title = Strings.NewPrinter;

                // The first callback runs on save: it hides the dialog, builds a Printer3d from
                // the form, stores it, logs it and reloads the list. The second callback runs on
                // cancel and only hides the dialog, discarding the hide task.
                NewPrinterDialogViewModel context = new(async (instance) =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    Printer3d printer = instance.GetPrinterFromInstance();
                    // Save to database
                    await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(printer);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, printer?.Name));
                    // The reload is awaited, so the save callback finishes only after the list has
                    // been rebuilt.
                    await Task.Run(async () => await LoadPrintersAction().ConfigureAwait(true));
                }, (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator);

                // The form view gets the view model as its DataContext, which is how the form
                // reaches the two callbacks.
                _dialog.Content = new NewPrinterDialog()
                {
                    DataContext = context
                };
                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this,
                                Strings.DialogExceptionHeadline,
                                string.Format(Strings.DialogExceptionFormatedContent, exc.Message)).ConfigureAwait(true);
            }
        }

        public System.Windows.Input.ICommand AddNewPrinterChildWindowCommand
        {
            get { return new RelayCommand(async (p) => await AddNewPrinterChildWindowAction().ConfigureAwait(true)); }
        }
        /// <summary>
        /// Same add flow as AddNewPrinterAction, but in a SimpleChildWindow over the main window
        /// instead of a metro dialog. The save and cancel callbacks therefore close the window
        /// directly.
        /// </summary>
        private async Task AddNewPrinterChildWindowAction()
        {
            try
            {
                // With no close button and Escape turned off, the form's own save or cancel is the
                // only way out of this modal window. The overlay dims the full main window with a
                // theme color at 0.7 opacity. If that resource is missing or is not a Color, the
                // lookup or cast throws and the catch below reports it.
                ChildWindow childWindow = new()
                {
                    Title = Strings.NewPrinter,
                    AllowMove = true,
                    ShowCloseButton = false,
                    CloseByEscape = false,
                    IsModal = true,
                    OverlayBrush = new SolidColorBrush()
                    {
                        Opacity = 0.7,
                        Color = (Color)System.Windows.Application.Current.Resources["MahApps.Colors.Gray2"]
                    },
                    Padding = new Thickness(50),
                };

                NewPrinterDialogViewModel context = new(async (instance) =>
                {
                    childWindow.Close();
                    Printer3d printer = instance.GetPrinterFromInstance();
                    // Save to database
                    await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(printer);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, printer?.Name));
                    await Task.Run(async () => await LoadPrintersAction().ConfigureAwait(true));
                }, (instance) =>
                {
                    childWindow.Close();
                }, _dialogCoordinator);


                childWindow.Content = new NewPrinterDialog()
                {
                    DataContext = context
                };
                // Uses Application.Current.MainWindow as the host window.
                await System.Windows.Application.Current.MainWindow.ShowChildWindowAsync(childWindow, ChildWindowManager.OverlayFillBehavior.FullWindow);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this,
                                Strings.DialogExceptionHeadline,
                                string.Format(Strings.DialogExceptionFormatedContent, exc.Message)).ConfigureAwait(true);
            }
        }

        public System.Windows.Input.ICommand DeletePrinterCommand
        {
            get { return new RelayCommand(async (p) => await DeletePrinterAction(p).ConfigureAwait(true)); }
        }
        /// <summary>
        /// Deletes the single printer passed as the command parameter after a yes/no prompt. A
        /// parameter that is not a Printer3d does nothing. Errors are only logged; no dialog is
        /// shown.
        /// </summary>
        private async Task DeletePrinterAction(object parameter)
        {
            try
            {
                if (parameter is Printer3d printer)
                {
                    if (await _dialogCoordinator.ShowMessageAsync(
                            this,
                            Strings.DialogDeletePrinterHeadline,
                            Strings.DialogDeletePrinterContent,
                            MessageDialogStyle.AffirmativeAndNegative
                        ).ConfigureAwait(true) == MessageDialogResult.Affirmative)
                    {
                        // Only the Affirmative result deletes; any other result leaves the data
                        // untouched, and no reload runs.
                        await DatabaseHandler.Instance.DeletePrinterAsync(printer);
                        LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, printer?.Name));
                        await Task.Run(async () => await LoadPrintersAction().ConfigureAwait(true));
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        public System.Windows.Input.ICommand DeletePrintersCommand
        {
            get { return new RelayCommand(async (p) => await DeletePrintersAction(p).ConfigureAwait(true)); }
        }
        /// <summary>
        /// Bulk variant with one prompt for the whole batch. The parameter must be a generic
        /// IList&lt;Printer3d&gt;. A non-generic list, such as the ArrayList behind
        /// SelectedPrintersView, does not match the pattern, and the call then does nothing.
        /// </summary>
        private async Task DeletePrintersAction(object items)
        {
            try
            {
                if (items is IList<Printer3d> printers)
                {
                    if (await _dialogCoordinator.ShowMessageAsync(
                            this,
                            Strings.DialogDeletePrinterHeadline,
                            Strings.DialogDeletePrinterContent,
                            MessageDialogStyle.AffirmativeAndNegative
                        ).ConfigureAwait(true) == MessageDialogResult.Affirmative)
                    {
                        // Deletes one printer at a time and awaits each. If one delete throws, the
                        // loop stops, the printers before it stay deleted, and no reload runs,
                        // because the catch below only logs.
                        for (int i = 0; i < printers.Count; i++)
                        {
                            Printer3d printer = printers[i];
                            await DatabaseHandler.Instance.DeletePrinterAsync(printer);
                            LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, printer?.Name));
                        }
                        // One reload after the loop, not one per printer.
                        await Task.Run(async () => await LoadPrintersAction().ConfigureAwait(true));
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        public System.Windows.Input.ICommand DeleteSelectedPrintersCommand
        {
            // WPF evaluates the CanExecute lambda against the current selection each time it asks.
            get { return new RelayCommand(async (p) => await DeleteSelectedPrintersAction().ConfigureAwait(true), (p) => DeleteSelectedPrintersCommand_CanExecute()); }
        }
        /// <summary>
        /// Checks only that the selection list exists. An empty selection still passes; the loop
        /// below then deletes nothing, but the reload still runs.
        /// </summary>
        private bool DeleteSelectedPrintersCommand_CanExecute() => SelectedPrintersView != null;

        /// <summary>
        /// Deletes every PrinterViewInfo in the current multi-selection after one prompt, then
        /// reloads once.
        /// </summary>
        private async Task DeleteSelectedPrintersAction()
        {
            try
            {
                if (await _dialogCoordinator.ShowMessageAsync(
                    this,
                    Strings.DialogDeleteSelectedPrintersHeadline,
                    Strings.DialogDeleteSelectedPrintersContent,
                    MessageDialogStyle.AffirmativeAndNegative
                ).ConfigureAwait(true) == MessageDialogResult.Affirmative)
                {
                    IList items = new ArrayList(SelectedPrintersView); // A copy of list can be made for deletion.
                    // Now, if a second selection is made, SelectedPrintersView will not have the reference.
                    for (int i = 0; i < items.Count; i++)
                    {
                        // Entries of any other type in the selection are skipped.
                        if (items[i] is PrinterViewInfo info)
                        {
                            // Deletes the wrapped Printer3d, not the view item.
                            await DatabaseHandler.Instance.DeletePrinterAsync(info.Printer);
                            LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, info?.Printer?.Name));
                        }
                    }
                    await Task.Run(async () => await LoadPrintersAction().ConfigureAwait(true));
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        public System.Windows.Input.ICommand EditSelectedPrinterCommand
        {
            get { return new RelayCommand(async (p) => await EditSelectedPrinterAction().ConfigureAwait(true), (p) => EditSelectedPrinterCommand_CanExecute()); }
        }
        /// <summary>
        /// Enabled only when a current item exists and exactly one item is selected, so the edit
        /// targets a single printer.
        /// </summary>
        private bool EditSelectedPrinterCommand_CanExecute() => SelectedPrinterView != null && SelectedPrintersView?.Count == 1;

        /// <summary>
        /// Opens the printer form filled from the selected printer. Saving stores the form's
        /// printer in the database and reloads the list.
        /// </summary>
        private async Task EditSelectedPrinterAction()
        {
            try
            {
                // Read once when the command runs. The form is filled from this object, which is
                // passed as the last constructor argument below.
                Printer3d printer = SelectedPrinterView.Printer;

                CustomDialog _dialog = new();
                _dialog.Title = Strings.EditPrinter;

                NewPrinterDialogViewModel context = new(async (instance) =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    Printer3d printer = instance.GetPrinterFromInstance();
                    // Save to database
                    await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(printer);
                    // The old name is read from SelectedPrinterView at save time; the new name
                    // comes from the printer just saved.
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventEditedItemFormated, SelectedPrinterView?.Printer?.Name, printer?.Name));
                    await Task.Run(async () => await LoadPrintersAction().ConfigureAwait(true));
                }, (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator, printer);

                _dialog.Content = new NewPrinterDialog()
                {
                    DataContext = context
                };
                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this,
                                Strings.DialogExceptionHeadline,
                                string.Format(Strings.DialogExceptionFormatedContent, exc.Message)).ConfigureAwait(true);
            }
        }

        public System.Windows.Input.ICommand EditPrinterCommand
        {
            get { return new RelayCommand(async (p) => await EditPrinterAction(p).ConfigureAwait(true)); }
        }
        /// <summary>
        /// Same edit flow as EditSelectedPrinterAction, but the printer comes from the command
        /// parameter. Any other parameter type returns at once.
        /// </summary>
        private async Task EditPrinterAction(object parameter)
        {
            try
            {
                if (parameter is not Printer3d printer) return;

                CustomDialog _dialog = new();
                _dialog.Title = Strings.EditPrinter;

                NewPrinterDialogViewModel context = new(async (instance) =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    // This local is the printer built from the form. It is separate from the
                    // parameter of the same name that filled the form.
                    Printer3d printer = instance.GetPrinterFromInstance();
                    // Save to database
                    await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(printer);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventEditedItemFormated, SelectedPrinterView?.Printer?.Name, printer?.Name));
                    await Task.Run(async () => await LoadPrintersAction().ConfigureAwait(true));
                }, (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator, printer);

                _dialog.Content = new NewPrinterDialog()
                {
                    DataContext = context
                };
                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this,
                                Strings.DialogExceptionHeadline,
                                string.Format(Strings.DialogExceptionFormatedContent, exc.Message)).ConfigureAwait(true);
            }
        }

        public System.Windows.Input.ICommand MaintainPrinterCommand => new RelayCommand(async (p) => await MaintainPrinterAction(p).ConfigureAwait(true));

        /// <summary>
        /// Adds one maintenance record to the given printer through a dialog. The record is
        /// appended to the printer's Maintenances in memory, and the whole printer is stored again
        /// with its children. No list reload follows.
        /// </summary>
        private async Task MaintainPrinterAction(object parameter)
        {
            try
            {
                if (parameter is not Printer3d selectedPrinter) return;

                CustomDialog _dialog = new();
                _dialog.Title = Strings.MaintainPrinter;

                MaintainPrinterDialogViewModel context = new(async (instance) =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    Maintenance3d maintenanceRecord = instance.GetPrinterMaintenanceFromInstance();
                    // A null record from the form saves nothing, but the log line below still
                    // runs, with a null description.
                    if (maintenanceRecord != null)
                    {
                        selectedPrinter.Maintenances.Add(maintenanceRecord);
                        await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(selectedPrinter);
                    }
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, maintenanceRecord?.Description));
                }, (instance) =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator, selectedPrinter);

                _dialog.Content = new MaintainPrinterDialogView()
                {
                    DataContext = context
                };
                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this,
                                Strings.DialogExceptionHeadline,
                                string.Format(Strings.DialogExceptionFormatedContent, exc.Message)).ConfigureAwait(true);
            }
        }

        public System.Windows.Input.ICommand ReorderPrinterCommand => new RelayCommand(async (p) => await ReorderPrinterAction(p).ConfigureAwait(true));

        /// <summary>
        /// Passes the parameter to the helper as a string; a non-string parameter becomes null.
        /// Failures are logged without a dialog.
        /// </summary>
        private async Task ReorderPrinterAction(object parameter)
        {
            try
            {
                await ConfirmExternalUriHelper.OpenExternalUriAsync(parameter as string, this, _dialogCoordinator).ConfigureAwait(true);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        public System.Windows.Input.ICommand DuplicatePrinterCommand => new RelayCommand(async (p) => await DuplicatePrinterAction(p).ConfigureAwait(true));

        /// <summary>
        /// Clones a printer under a new Id and a numbered model name, stores the clone, and reloads
        /// the list.
        /// </summary>
        private async Task DuplicatePrinterAction(object p)
        {
            try
            {
                if (p is Printer3d printer)
                {
                    // Selects printers whose model begins with the part before the first
                    // underscore. Example: duplicating "Alpha_1" while "Alpha" and "Alpha_1" exist
                    // gives the prefix "Alpha" and a count of 2, so the clone's model is
                    // "Alpha_2". A model that only starts with the prefix, such as "AlphaPro", is
                    // counted too.
                    IEnumerable<Printer3d> sameModels = from prt in Printers where prt.Model.StartsWith(printer.Model.Split('_')[0]) select prt;


                    // The clone gets a fresh Guid so it is stored under its own Id, not the
                    // source's.
                    Printer3d clone = (Printer3d)printer.Clone();
                    clone.Id = Guid.NewGuid();
                    // The count is taken here, when the lazy query above is first enumerated. It
                    // reflects Printers as it stood before the clone was saved.
                    clone.Model = $"{clone.Model.Split('_')[0]}_{sameModels.Count()}";
                    await DatabaseHandler.Instance.SetPrinterWithChildrenAsync(clone);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, clone?.Name));
                    await Task.Run(async () => await LoadPrintersAction().ConfigureAwait(true));
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Every item gets its own icon Canvas instance.
        /// </summary>
        private void CreateViewInfos() => DispatchManager.UpdateUIThreadSave(() =>
        {
            // Builds a new CollectionViewSource over a list of view items and keeps only its View.
            // Sorting and grouping are added to this fresh view, so they are never added twice. It
            // runs through the dispatcher because the view and the Canvas icons are UI objects.
            PrinterViews = new CollectionViewSource
            {
                Source = (from Printer3d p in Printers
                          select new PrinterViewInfo()
                          {
                              // The name is copied when the view is built, so a renamed printer
                              // shows its new name only after the next reload. Group converts
                              // p.Type to Printer3dType by its name; a name that Printer3dType
                              // lacks makes Enum.Parse throw.
                              Name = p.Name,
                              Printer = p,
                              Icon = new Canvas() { Children = { new PackIconMaterial() { Kind = PackIconMaterialKind.PrinterOutline } } },
                              Group = (Printer3dType)Enum.Parse(typeof(Printer3dType), p.Type.ToString()) // Create group by type
                          }).ToList(),
            }.View;
            // Ascending sort on the enum orders the groups by their underlying values.
            PrinterViews.SortDescriptions.Add(new SortDescription("Group", ListSortDirection.Ascending));
            PrinterViews.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
        });
        /// <summary>
        /// Called when the page becomes visible. Refreshes printers and settings on the thread
        /// pool, then raises PropertyChanged for IsLicenseValid so bindings re-read the flag even
        /// if no license event arrived while the page was hidden.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction().ConfigureAwait(true);
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    OnPropertyChanged(nameof(IsLicenseValid));
                }).ConfigureAwait(true);
            }).ConfigureAwait(true);
        }
        public void OnViewHide()
        {

        }
        #endregion

        #region Options Changed
        /// <summary>
        /// Generated hook for ListViewItemTemplate. Writes the new value as a setting unless the
        /// change came from LoadDatabaseSettingsAction, which raises IsLoading around its
        /// assignment.
        /// </summary>
        partial void OnListViewItemTemplateChanged(bool value)
        {
            if (!IsLoading)
            {
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Calculation_ListViewItemTemplate, value);
            }
        }

        /// <summary>
        /// Generated hook for SearchPrinter. Installs a new filter that captures this value,
        /// replacing the filter from the previous change.
        /// </summary>
        partial void OnSearchPrinterChanged(string value)
        {
            PrinterViews?.Refresh();

            ICollectionView itemList = CollectionViewSource.GetDefaultView(PrinterViews);

            itemList.Filter = o =>
            {
                // Items that are not PrinterViewInfo are hidden.
                if (o is not PrinterViewInfo info) return false;
                // Splits the lowered query on spaces and drops empty parts. With one word or none,
                // the item's name must contain the whole query. With two or more words, an item
                // stays if its name or its manufacturer's name contains any one of them. Example:
                // "alpha mk" keeps items whose name or manufacturer name contains "alpha" or "mk".
                string[] filters = value.ToLower().Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                if (filters.Length == 1 || filters.Length == 0)
                    return info.Name.ToLower().Contains(value.ToLower());
                // The manufacturer name is read only in the multi-word case.
                return filters.Any(info.Name.ToLower().Contains) || filters.Any(info.Printer.Manufacturer.Name.ToLower().Contains);
            };
        }
        #endregion
    }
}
