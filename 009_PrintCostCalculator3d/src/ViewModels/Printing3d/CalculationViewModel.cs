/*
 * Backs a list page of saved 3D-print calculations. It loads them from the database, shows them as
 * a sorted, searchable collection view, and offers commands to show, load, save, delete and export
 * them. Loading runs off the UI thread and hands its results back through DispatchManager.
 * IsBusyCounter is raised and lowered around each load, so nested loads balance out. Two page
 * settings, the list item template and the write-to-template export flag, are read on each show
 * and written back by the generated change hooks, which IsLoading silences during the read.
 * Commands that act in the dashboard first redirect there and then send a CalculationActionMessage
 * carrying the calculation Id and the wanted action.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Exporter;
using PrintCostCalculator3d.Models.Files;
using PrintCostCalculator3d.Models.Messaging;
using PrintCostCalculator3d.Models.Syncfusion;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.ViewModels.Dialogs;
using PrintCostCalculator3d.Views.Dialogs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels.Printing3d
{
    public partial class CalculationViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Used for every message and custom dialog on this page, with this view model passed as
        /// the dialog context in each call.
        /// </summary>
        readonly IDialogCoordinator _dialogCoordinator;

        /// <summary>
        /// Sorted view over a snapshot of Calculations, rebuilt by CreateViewInfos after each load;
        /// the search filter is attached through CollectionViewSource.GetDefaultView of it.
        /// </summary>
        [ObservableProperty]
        private ICollectionView calculationViews;

        /// <summary>
        /// The single selection exported by ExportCalculationsAction, and by
        /// ExportCalculationToExcelAction when its dialog's export callback runs.
        /// </summary>
        [ObservableProperty]
        private Calculation3d selectedCalculation;

        [ObservableProperty]
        IList selectedCalculations = new ArrayList();

        /// <summary>
        /// Defaults to true, which matches the fallback used when the setting is read; user changes
        /// are persisted by OnListViewItemTemplateChanged.
        /// </summary>
        [ObservableProperty]
        bool listViewItemTemplate = true;

        /// <summary>
        /// When true, ExportCalculationsAction and ExportCalculationAction open the template export
        /// dialog instead of a plain Excel save.
        /// </summary>
        [ObservableProperty]
        bool writeToTemplate;

        /// <summary>
        /// Each change reapplies the filter through the generated OnSearchTextChanged hook; empty
        /// text lets every calculation through.
        /// </summary>
        [ObservableProperty]
        string searchText = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Copies the current license state first, then subscribes, so later changes keep
        /// IsLicenseValid in step.
        /// </summary>
        public CalculationViewModel(IDialogCoordinator dialog)
        {
            _dialogCoordinator = dialog;

            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;

            LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventViewInitFormated, GetType().Name));
        }
        #endregion

        #region EventHandler
        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            // A null argument carries no state, so the current value is kept.
            if (e is null) return;
            IsLicenseValid = e.IsLicenseValid;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each read of the property builds a new RelayCommand; the awaited action catches its own
        /// exceptions, so none escape into the command.
        /// </summary>
        public ICommand LoadDatabaseSettingsCommand
        {
            get
            {
                return new RelayCommand(
                async _ => await LoadDatabaseSettingsAction());
            }
        }
        /// <summary>
        /// Refreshes the whole page: it loads calculations first, then reads the two page settings
        /// and applies them on the UI thread. IsBusyCounter goes up at the start and down at the
        /// end whether or not an exception was caught, so one call leaves it unchanged.
        /// </summary>
        async Task LoadDatabaseSettingsAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });

                // Task.WhenAll over a single task just awaits LoadCalculationsAction, which keeps
                // its own busy count; that load finishes before the settings are read.
                await Task.WhenAll(new List<Task>()
                {
                    LoadCalculationsAction()
                });

                await Task.Run(async () => {
                    // Both keys are fetched in one call on a worker thread, and the dictionary is
                    // then handed to the UI thread.
                    Dictionary<ApplicationSettingsKey, object> settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(new List<ApplicationSettingsKey>()
                    {
                        ApplicationSettingsKey.Calculation_ListViewItemTemplate,
						ApplicationSettingsKey.ExporterExcel_WriteToTemplate
					});
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // IsLoading stays true while the two properties are assigned, so their
                            // generated change hooks return early instead of writing the values
                            // just read back to the database.
                            IsLoading = true;

                            // The third argument is the value used when the key is absent: true
                            // for the list template and false for writing to template.
                            ListViewItemTemplate = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Calculation_ListViewItemTemplate, true);
                            WriteToTemplate = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.ExporterExcel_WriteToTemplate, false);

                            IsLoading = false;

                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(CalculationViewModel));
                        }
                        catch (Exception exc)
                        {
                            // Errors while applying the settings are only logged here; the user
                            // sees no dialog from this catch, unlike the outer one.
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
            // Runs both after success and after a caught exception, balancing the increment at the
            // start.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }
        #endregion

        #region Commands
        public ICommand LoadCalculationsCommand
        {
            get
            {
                return new RelayCommand(
                async _ => await LoadCalculationsAction());
            }
        }
        /// <summary>
        /// Replaces Calculations with all calculations read from the database together with their
        /// children, and then rebuilds the sorted view. IsLoadingCalculations keeps a new load from
        /// starting while one is flagged as running.
        /// </summary>
        async Task LoadCalculationsAction()
        {
            try
            {
                // Returning here leaves before the busy increment, so the decrement at the end is
                // skipped as well and the counter stays balanced.
                if (IsLoadingCalculations)
                    return;
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                await Task.Run(async () =>
                {
                    // The flag changes on the UI thread because it is a bound property; the
                    // database read below stays on the worker thread.
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        IsLoadingCalculations = true;
                    });
                    List<Calculation3d> calculations = await DatabaseHandler.Instance.GetCalculationsWithChildrenAsync();
                    // Push to UI
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        // A new collection replaces the old one rather than being filled in place,
                        // and CreateViewInfos then builds a fresh view over it.
                        Calculations = new ObservableCollection<Calculation3d>(calculations) ?? [];
                        CreateViewInfos();
                        IsLoadingCalculations = false;
                    });
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            // Clears the loading flag even after an exception, so a failed load does not block the
            // next one.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsLoadingCalculations = false;
                IsBusyCounter--;
            });
        }
        #endregion

        #region Commands
        public ICommand ShowCalculationCommand
        {
            get
            {
                return new RelayCommand(
                async p => await ShowCalculationResult(p));
            }
        }
        /// <summary>
        /// Switches to the dashboard and asks it, through WeakReferenceMessenger, to show the
        /// calculation with the given Id. A parameter that is not a Calculation3d does nothing.
        /// </summary>
        async Task ShowCalculationResult(object parameter)
        {
            try
            {
                if (parameter is not Calculation3d calc)
                    return;
                EventSystem.RedirectToApplication(ApplicationName.Dashboard);
                // The 50 ms pause places the send after the redirect; WeakReferenceMessenger
                // delivers only to recipients that are registered when Send runs.
                await Task.Delay(50);
                WeakReferenceMessenger.Default.Send(new CalculationActionMessage()
                {
                    CalculationId = calc.Id,
                    Action = CalculationMessagingAction.Show
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Commands
        public ICommand ExportAllCalculationsCommand
        {
            get
            {
                return new RelayCommand(
                async p => await ExportAllCalculationsAction(p));
            }
        }
        /// <summary>
        /// Exports the whole Calculations collection, not just the filtered view, after the user
        /// confirms. The parameter picks the format: "pdf" gives a PDF, while "excel", null or any
        /// other value falls to the default case and gives Excel.
        /// </summary>
        async Task ExportAllCalculationsAction(object parameter)
        {
            try
            {
                string path;
                string fileType = Strings.ExcelFile;
                bool asPdf = false;
                switch (parameter as string)
                {
                    case "excel":
                    default:
                        fileType = Strings.ExcelFile;
                        asPdf = false;
                        break;
                    case "pdf":
                        fileType = Strings.PdfFile;
                        asPdf = true;
                        break;
                }
                // Only an affirmative answer goes on; declining ends the command before any file
                // dialog opens.
                if (await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExportCustomersHeadline,
                    string.Format(Strings.DialogExportToFileSucceededForamtedContent, fileType),
                    MessageDialogStyle.AffirmativeAndNegative,
                    new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Strings.Export,
                        NegativeButtonText = Strings.Cancel
                    }) == MessageDialogResult.Affirmative)
                {
                    path = FileManager.SaveFile(asPdf ? "PDF (*.pdf)|*.pdf" : StaticStrings.FilterExcelFile, Strings.Calculations);
                    // A null or empty path stops the export without any message.
                    if (!string.IsNullOrEmpty(path))
                    {
                        // The success dialog appears only when ExportCaclulations returns true;
                        // false ends silently.
                        if (ExcelHandler.ExportCaclulations(Calculations, path, CultureInfo.CurrentCulture, asPdf))
                        {
                            MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExportToFileSucceededHeadline,
                                string.Format(Strings.DialogExportToFileSucceededForamtedContent, path),
                                MessageDialogStyle.AffirmativeAndSingleAuxiliary,
                                new MetroDialogSettings()
                                {
                                    AffirmativeButtonText = Strings.OpenFile,
                                    FirstAuxiliaryButtonText = Strings.OpenFolder,
                                    NegativeButtonText = Strings.Close
                                });
                            // Open File passes the path itself, Open Folder passes the same path
                            // with the second argument true, and any other result does nothing.
                            if (result == MessageDialogResult.Affirmative)
                            {
                                FileManager.OpenFileOrParentFolder(path);
                            }
                            else if (result == MessageDialogResult.FirstAuxiliary)
                            {
                                FileManager.OpenFileOrParentFolder(path, true);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion
        #region Commands
        public ICommand DeleteCalculationCommand
        {
            get
            {
                return new RelayCommand(
                async p => await DeleteCalculationAction(p));
            }
        }
        /// <summary>
        /// Deletes the calculation after a yes/no confirmation and then reloads the list from the
        /// database, so the view reflects the removal. A parameter that is not a Calculation3d is
        /// ignored.
        /// </summary>
        async Task DeleteCalculationAction(object parameter)
        {
            try
            {
                if (parameter is Calculation3d calculation)
                {
                    if (await _dialogCoordinator.ShowMessageAsync(this, Resources.Localization.Strings.DialogDeleteHeadline,
                                    string.Format(Resources.Localization.Strings.DialogDeleteSelectionFormatedContent, calculation.ToString()),
                                    MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
                    {
                        // Delete entity
                        await DatabaseHandler.Instance.DeleteCalculationAsync(calculation, true);
                        LogHelper.LogInfoThreadSave(logger, string.Format(Resources.Localization.Strings.EventDeletedItemFormated, calculation.Name));
                        // LoadCalculationsAction marshals its own UI updates, so it can run from a
                        // worker task; if a load is already flagged as running, it returns without
                        // reloading.
                        await Task.Run(async () =>
                        {
                            await LoadCalculationsAction();
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Commands
        public ICommand ExportCalculationsCommand
        {
            get
            {
                return new RelayCommand(
                async p => await ExportCalculationsAction());
            }
        }
        /// <summary>
        /// Exports only SelectedCalculation, wrapped in a one-item collection; with nothing
        /// selected it returns before any dialog opens.
        /// </summary>
        async Task ExportCalculationsAction()
        {
            try
            {
                ObservableCollection<Calculation3d> calculations = SelectedCalculation is null ? [] : [SelectedCalculation];
                if (calculations.Count == 0)
                    return;

                // With WriteToTemplate set, the export is handed to a custom dialog, and this
                // method returns as soon as that dialog is shown; the file is written later by the
                // dialog's export callback.
                if(WriteToTemplate)
                {
                    CustomDialog _dialog = new()
                    {
                        Title = Strings.Export,
                    };
                    // The first callback runs on export and the second on cancel, and both hide
                    // the dialog. Calculations, ExporterTarget.List and the coordinator are passed
                    // to the dialog view model.
                    ExportCalculationDialogViewModel context = new(
                        async (ExportCalculationDialogViewModel instance) => {
                            await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);

                            bool result = false;
                            // Templates are written one after another, and the loop stops at the
                            // first failure. For example, with templates A, B and C where B fails,
                            // A is written, B is tried and C is skipped. With no selected
                            // templates, result stays false and no success dialog appears.
                            foreach (ExporterTemplate template in instance.SelectedTemplates)
                            {
                                result = ExcelHandler.WriteCalculationsToExporterTemplate(calculations, instance.ExportPath, template, CultureInfo.CurrentCulture, instance.ExportAsPdf);
								if (result is false) break;
							}
                            if (result)
                            {
                                if (await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExportToFileSucceededHeadline,
                                    string.Format(Strings.DialogExportToFileSucceededForamtedContent, instance.ExportPath),
                                    MessageDialogStyle.AffirmativeAndNegative,
                                    new MetroDialogSettings()
                                    {
                                        AffirmativeButtonText = Strings.OpenFolder,
                                        NegativeButtonText = Strings.Close
                                    }) == MessageDialogResult.Affirmative)
                                {
                                    // Opens the folder that contains the export path.
                                    FileManager.OpenFileOrParentFolder(Path.GetDirectoryName(instance.ExportPath), true);
                                }
                            }
                        },
                        (ExportCalculationDialogViewModel instance) => {
                            // The hide task is discarded because this callback is not async.
                            _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                        },
                        Calculations,
                        ExporterTarget.List,
						_dialogCoordinator);
                    _dialog.Content = new ExportCalculationsDialogView() { DataContext = context };
                    await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
                    return;
                }

                // Plain export: a save dialog with the Excel filter, then ExportCaclulations on
                // the one-item collection.
                string filePath = FileManager.SaveFile(StaticStrings.FilterExcelFile, Strings.Calculations);
                if (!string.IsNullOrEmpty(filePath))
                {
                    try
                    {
                        if (ExcelHandler.ExportCaclulations(calculations, filePath, CultureInfo.CurrentCulture))
                        {
                            MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExportToFileSucceededHeadline,
                                string.Format(Strings.DialogExportToFileSucceededForamtedContent, filePath),
                                MessageDialogStyle.AffirmativeAndSingleAuxiliary,
                                new MetroDialogSettings()
                                {
                                    AffirmativeButtonText = Strings.OpenFile,
                                    FirstAuxiliaryButtonText = Strings.OpenFolder,
                                    NegativeButtonText = Strings.Close
                                });
                            if (result == MessageDialogResult.Affirmative)
                            {
                                FileManager.OpenFileOrParentFolder(filePath, false);
                            }
                            else if (result == MessageDialogResult.FirstAuxiliary)
                            {
                                FileManager.OpenFileOrParentFolder(Path.GetDirectoryName(filePath), true);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // A failure while writing the Excel file gets a message to the user as
                        // well as a log entry; failures elsewhere reach the outer catch and are
                        // only logged.
                        await _dialogCoordinator.ShowMessageAsync(this, Resources.Localization.Strings.DialogSaveCalculationFailedHeadline, Resources.Localization.Strings.DialogSaveCalculationFailedContent);
                        LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                        EventManager.Instance.LogError(exc);
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Commands
        public ICommand ExportCalculationCommand
        {
            get
            {
                return new RelayCommand(
                async p => await ExportCalculationAction(p));
            }
        }
        /// <summary>
        /// Follows the same flow as ExportCalculationsAction, but for the Calculation3d passed as
        /// the command parameter. It uses ExporterTarget.Single and the single-calculation template
        /// writer.
        /// </summary>
        async Task ExportCalculationAction(object calc)
        {
            Calculation3d currentCalculation;
            try
            {
                if(calc is not Calculation3d calculation)
                    return;
                // Copied into a local declared outside the pattern match, so the export callback
                // below can capture it.
                currentCalculation = calculation;
				if (WriteToTemplate)
				{
					CustomDialog _dialog = new()
					{
						Title = Strings.Export,
					};
					ExportCalculationDialogViewModel context = new(
						async (ExportCalculationDialogViewModel instance) => {
							await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);

							bool result = false;
							foreach (ExporterTemplate template in instance.SelectedTemplates)
							{
								// Stops at the first template that fails, so result holds the
								// outcome of the last template tried.
								result = ExcelHandler.WriteCalculationToExporterTemplate(currentCalculation, instance.ExportPath, template, CultureInfo.CurrentCulture, instance.ExportAsPdf);
								if (result is false) break;
							}
							if (result)
							{
								if (await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExportToFileSucceededHeadline,
									string.Format(Strings.DialogExportToFileSucceededForamtedContent, instance.ExportPath),
									MessageDialogStyle.AffirmativeAndNegative,
									new MetroDialogSettings()
									{
										AffirmativeButtonText = Strings.OpenFolder,
										NegativeButtonText = Strings.Close
									}) == MessageDialogResult.Affirmative)
								{
									FileManager.OpenFileOrParentFolder(instance.ExportPath, true);
								}
							}
						},
						(ExportCalculationDialogViewModel instance) =>
						{
							_ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
						},
						Calculations,
						ExporterTarget.Single,
						_dialogCoordinator);
					_dialog.Content = new ExportCalculationsDialogView() { DataContext = context };
					await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
					return;
				}

				// Without template mode, the single calculation goes to Excel through a one-item
				// collection, as in the list export.
				string filePath = FileManager.SaveFile(StaticStrings.FilterExcelFile, Strings.Calculations);
                if (!string.IsNullOrEmpty(filePath))
                {
                    try
                    {
                        if (ExcelHandler.ExportCaclulations(new ObservableCollection<Calculation3d>() { currentCalculation }, filePath, CultureInfo.CurrentCulture))
                        {
                            MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExportToFileSucceededHeadline,
                                string.Format(Strings.DialogExportToFileSucceededForamtedContent, filePath),
                                MessageDialogStyle.AffirmativeAndSingleAuxiliary,
                                new MetroDialogSettings()
                                {
                                    AffirmativeButtonText = Strings.OpenFile,
                                    FirstAuxiliaryButtonText = Strings.OpenFolder,
                                    NegativeButtonText = Strings.Close
                                });
                            if (result == MessageDialogResult.Affirmative)
                            {
                                FileManager.OpenFileOrParentFolder(filePath, false);
                            }
                            else if (result == MessageDialogResult.FirstAuxiliary)
                            {
                                FileManager.OpenFileOrParentFolder(Path.GetDirectoryName(filePath), true);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        await _dialogCoordinator.ShowMessageAsync(this, Resources.Localization.Strings.DialogSaveCalculationFailedHeadline, Resources.Localization.Strings.DialogSaveCalculationFailedContent);
                        LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                        EventManager.Instance.LogError(exc);
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Commands
        public ICommand SaveCalculationFromTemplateCommand
        {
            get
            {
                return new RelayCommand(
                p => SaveCalculationFromTemplateAction(p));
            }
        }
        /// <summary>
        /// Sends a Save request for the calculation's Id without redirecting to the dashboard, so
        /// only recipients already registered at that moment receive it.
        /// </summary>
        void SaveCalculationFromTemplateAction(object calc)
        {
            try
            {
                if (calc is not Calculation3d calculation)
                    return;
                WeakReferenceMessenger.Default.Send(new CalculationActionMessage()
                {
                    CalculationId = calculation.Id,
                    Action = CalculationMessagingAction.Save
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Commands
        public ICommand LoadCalculationIntoCalculatorFromTemplateCommand
        {
            get
            {
                return new RelayCommand(
                async p => await LoadCalculationIntoCalculatorFromTemplateAction(p));
            }
        }
        async Task LoadCalculationIntoCalculatorFromTemplateAction(object parameter)
        {
            try
            {
                if (parameter is not Calculation3d calc)
                    return;
                // Same redirect, pause and message as ShowCalculationResult, but with the
                // LoadIntoCalculator action.
                EventSystem.RedirectToApplication(ApplicationName.Dashboard);
                await Task.Delay(50);
                WeakReferenceMessenger.Default.Send(new CalculationActionMessage()
                {
                    CalculationId = calc.Id,
                    Action = CalculationMessagingAction.LoadIntoCalculator
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion


        #region Commands
        public ICommand ExportCalculationToExcelCommand
        {
            get
            {
                return new RelayCommand(
                async p => await ExportCalculationToExcelAction());
            }
        }
        /// <summary>
        /// Always opens the template export dialog, whatever WriteToTemplate holds. The export
        /// callback writes SelectedCalculation as it stands when the callback runs, once per
        /// selected template. It drops each result and shows no success or failure dialog.
        /// </summary>
        async Task ExportCalculationToExcelAction()
        {
            try
            {
                CustomDialog _dialog = new()
                {
                    Title = Strings.Export,
                };
                ExportCalculationDialogViewModel context = new(
                    async (ExportCalculationDialogViewModel instance) => {
                        await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);

                        foreach (ExporterTemplate template in instance.SelectedTemplates)
                        {
                            _ = ExcelHandler.WriteCalculationToExporterTemplate(SelectedCalculation, instance.ExportPath, template, CultureInfo.CurrentCulture, instance.ExportAsPdf);
                        }
                    },
                    (ExportCalculationDialogViewModel instance) => {
                        _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    },
                    Calculations,
                    ExporterTarget.Single,
					_dialogCoordinator);
                _dialog.Content = new ExportCalculationsDialogView() { DataContext = context };
                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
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
        /// Attaches a predicate to the default view of CalculationViews that matches SearchText
        /// against each calculation. It returns early when no view has been built yet.
        /// </summary>
        private void UpdateSearchFilter()
        {
            try
            {
                if (CalculationViews is null) return;
                CalculationViews.Refresh();

                ICollectionView customView = CollectionViewSource.GetDefaultView(CalculationViews);
                _ = StringComparer.InvariantCultureIgnoreCase;

                customView.Filter = o =>
                {
                    Calculation3d entity = o as Calculation3d;

                    List<bool> predicates = [];
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        // The text is lowercased and split on ';' with empty pieces dropped:
                        // "Benchy;PLA" gives ["benchy", "pla"], and "Benchy;" gives ["benchy"].
                        string[] items = SearchText.ToLower().Split([";"], StringSplitOptions.RemoveEmptyEntries);
                        // Zero or one term takes the broad match. Zero terms happens only when the
                        // text is made of ';' characters alone, and then the raw text is searched
                        // for.
                        if (items.Length is 1 or 0)
                        {
                            string cleanedSearchText = items.FirstOrDefault() ?? SearchText;
                            // A single term matches as a substring of the Id, the name, any
                            // printer or material name, or the customer's full name; for example
                            // "12" matches Ids 12, 112 and 120.
                            predicates.Add(
                                // Base calculation
                                entity.Id.ToString().ToLower().Contains(cleanedSearchText.ToLower()) ||
                                entity.Name.ToLower().Contains(cleanedSearchText.ToLower()) ||
                                entity.Printers.Any(item => item.Name.ToLower().Contains(cleanedSearchText.ToLower())) ||
                                entity.Materials.Any(item => item.Name.ToLower().Contains(cleanedSearchText.ToLower())) ||
                                // Customer
                                entity.Customer.FullName.ToLower().Contains(cleanedSearchText.ToLower())
                                );
                        }
                        else
                        {
                            // Two or more terms are ORed, but only against Id, name and customer
                            // name; printers and materials are not searched here. So "benchy;pla"
                            // keeps a calculation named "Benchy" or one whose customer name
                            // contains "pla".
                            predicates.Add(
                                // Base calculation
                                items.Any(entity.Id.ToString().ToLower().Contains) ||
                                items.Any(entity.Name.ToLower().Contains) ||
                                // Customer
                                items.Any(entity.Customer.FullName.ToLower().Contains)
                                );
                        }
                    }
                    // At most one predicate is ever added, so the result is that predicate, or
                    // true when the search text is empty.
                    if (predicates.Count == 0)
                        return true;
                    return predicates.All(match => match);
                };
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Builds a new view over a List copy of Calculations on the UI thread, sorted by Id
        /// ascending; later changes to Calculations do not show until the view is rebuilt.
        /// </summary>
        private void CreateViewInfos()
        {
            DispatchManager.UpdateUIThreadSave(() => {
                CalculationViews = new CollectionViewSource { Source = Calculations.ToList() }.View;
                CalculationViews.SortDescriptions.Add(new SortDescription("Id", ListSortDirection.Ascending));
            });
        }
        #endregion

        #region Events
        /// <summary>
        /// User changes are saved at once, while assignments made by LoadDatabaseSettingsAction are
        /// skipped through IsLoading.
        /// </summary>
        partial void OnListViewItemTemplateChanged(bool value)
        {
            // Prevent saving changes during data fetching
            if (IsLoading) return;
            // Save to the database
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Calculation_ListViewItemTemplate, value, false);
        }

        /// <summary>
        /// Same rule for WriteToTemplate: saved on a user change, skipped while the settings are
        /// being applied.
        /// </summary>
        partial void OnWriteToTemplateChanged(bool value)
        {
			// Prevent saving changes during data fetching
			if (IsLoading) return;
			// Save to the database
			DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.ExporterExcel_WriteToTemplate, value, false);
		}

        partial void OnSearchTextChanged(string value) => UpdateSearchFilter();

		#endregion

		#region Overrides
		/// <summary>
		/// Runs when the view becomes visible. It reloads calculations and settings on a worker
		/// thread, then raises PropertyChanged for IsLicenseValid on the UI thread so bindings read
		/// its current value.
		/// </summary>
		public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();
                await DispatchManager.UpdateUIThreadSaveAsync(() => {
                    OnPropertyChanged(nameof(IsLicenseValid));
                });
            });
        }
        /// <summary>
        /// Nothing is released or stopped when the view is hidden.
        /// </summary>
        public void OnViewHide()
        {
        }
        #endregion
    }
}
