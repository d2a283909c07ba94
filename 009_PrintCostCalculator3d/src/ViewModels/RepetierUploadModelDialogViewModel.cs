/*
 * Backs a dialog that collects G-code files and uploads them to a printer on a Repetier server,
 * optionally filing them into a model group. Construction stores the save and cancel callbacks and
 * starts a background printer refresh. That refresh fills the printer list, picks a printer and
 * loads its model groups. The file list is filled from a file picker or by drag and drop, and
 * entries can be removed after confirmation. The upload walks that list, sends each file with the
 * selected printer slug, reports percentage progress and clears the list on success. Server calls
 * run off the UI thread, and every change to bound state is marshalled back through
 * DispatchManager.
 */
using TelmeNia.API.Repetier;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class RepetierUploadModelDialogViewModel : ViewModelBase
    {
        #region Properties
        readonly IDialogCoordinator _dialogCoordinator;
        /// <summary>
        /// Shared client from RepetierClient.Instance; every printer, group and upload call goes
        /// through it, using PrinterName or SelectedPrinterProfile as the printer slug.
        /// </summary>
        readonly TelmeNia.API.Repetier.RepetierClient Server;

        /// <summary>
        /// True while UploadFilesAction runs; it is reset after the catch, so it also clears when
        /// an upload fails.
        /// </summary>
        [ObservableProperty]
        private bool isUploading;
        /// <summary>
        /// Upload percentage from 0 to 100, written by the Progress&lt;int&gt; callback and set
        /// back to 0 after a successful upload.
        /// </summary>
        [ObservableProperty]
        private int progress;
        [ObservableProperty]
        private string uploadMessage = string.Empty;
        /// <summary>
        /// Slug of the printer that uploads and group creation target; set from the constructor
        /// argument and replaced when the printer selection changes.
        /// </summary>
        [ObservableProperty]
        string printerName = string.Empty;
        #endregion

        #region Properties
        /// <summary>
        /// Nothing in this class reads or writes this property.
        /// </summary>
        [ObservableProperty]
        private _File gcode;
        /// <summary>
        /// Files queued for upload; each entry pairs a file name with its full path, which is what
        /// gets sent.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<_File> gcodes = new ObservableCollection<_File>();
        /// <summary>
        /// Current multi-selection; DeleteSelectedFilesAction removes only the entries that are
        /// _File instances and ignores anything else.
        /// </summary>
        [ObservableProperty]
        private IList selectedGcodeFiles = new ArrayList();

        /// <summary>
        /// "#" means no group: UploadFilesAction then calls SendGcodeAsync instead of
        /// SendAndMoveGcodeAsync.
        /// </summary>
        [ObservableProperty]
        string modelGroup = "#";
        [ObservableProperty]
        ObservableCollection<string> modelGroups = new ObservableCollection<string>();


        /// <summary>
        /// Slug used after a printer refresh to activate the printer and load its groups; stays
        /// empty if the server returns no printers.
        /// </summary>
        [ObservableProperty]
        string selectedPrinterProfile = string.Empty;
        [ObservableProperty]
        TelmeNia.API.Repetier.Models.RepetierPrinter selectedPrinter;
        [ObservableProperty]
        ObservableCollection<TelmeNia.API.Repetier.Models.RepetierPrinter> printers = new ObservableCollection<TelmeNia.API.Repetier.Models.RepetierPrinter>();
        #endregion

        #region ConstructorsAndDestructors	
        /// <summary>
        /// The save and cancel callbacks get this instance, so the caller reads the chosen printer,
        /// group and files from it; a null files argument gives an empty list.
        /// </summary>
        public RepetierUploadModelDialogViewModel(Action<RepetierUploadModelDialogViewModel> saveCommand, Action<RepetierUploadModelDialogViewModel> cancelHandler,
            IDialogCoordinator dialogCoordinator, string printerName = "", ObservableCollection<_File> files = null)
        {
            SaveCommand = new RelayCommand(p =>
            {
                saveCommand.Invoke(this);
            });
            CancelCommand = new RelayCommand(p =>
            {
                cancelHandler.Invoke(this);
            });
            _dialogCoordinator = dialogCoordinator;


            // The license state is copied once and then kept current through the event
            // subscription.
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;

            PrinterName = printerName;
            // Anything thrown while taking the client or starting the refresh is logged, and the
            // view model is still constructed.
            try
            {
                Gcodes = files ?? new ObservableCollection<_File>();
                Server = TelmeNia.API.Repetier.RepetierClient.Instance;
                // Fire-and-forget: the constructor returns before printers are loaded, and the
                // refresh itself runs on a worker thread.
                _ = Task.Run(RefreshPrinterListAction);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region EventHandlers
        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            // Null event arguments are ignored and keep the previous license state.
            if (e == null)
                return;

            IsLicenseValid = e.IsLicenseValid;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Receives the values reported through Progress&lt;int&gt; during an upload.
        /// </summary>
        void OnProgressUpdateAction(int progress)
        {
            Progress = progress;
        }
        #endregion

        #region Commands
        public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// The getter builds a new RelayCommand on each read, so bindings get a new command object
        /// each time they read it.
        /// </summary>
        public ICommand CreateNewGroupCommand => new RelayCommand(async p => { await CreateNewGroupAction(); });

        /// <summary>
        /// Asks for a group name and creates the group on the server for PrinterName, then reloads
        /// the whole group list so ModelGroups matches the server.
        /// </summary>
        private async Task CreateNewGroupAction()
        {
            try
            {
                string result = await _dialogCoordinator.ShowInputAsync(this, Strings.DialogRepetierCreateNewGroupHeadline,
                    Strings.DialogRepetierCreateNewGroupContent, new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Strings.Add,
                        NegativeButtonText = Strings.Cancel,
                    });
                // A cancelled or empty input gives no group; a name already in the list is skipped
                // with a case-sensitive match.
                if (!string.IsNullOrEmpty(result))
                {
                    if (!ModelGroups.Contains(result))
                    {
                        // The list is refreshed only when the server reports that the group was
                        // added.
                        if (await Server.AddModelGroupAsync(PrinterName, result))
                        {
                            var groups = await Server.GetModelGroupsAsync();
                            await DispatchManager.UpdateUIThreadSaveAsync(() =>
                            {
                                ModelGroups = groups;
                            });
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

        public ICommand ReadGcodeFileCommand => new RelayCommand(p => { ReadGcodeFileAction(); });


        /// <summary>
        /// Opens a multi-select file picker and queues every chosen file with a G-code extension.
        /// </summary>
        void ReadGcodeFileAction()
        {
            try
            {
                var Dialog = new System.Windows.Forms.OpenFileDialog()
                {
                    Filter = StaticStrings.FilterGCodeFile,
                    Multiselect = true,
                };
                if (Dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (string file in Dialog.FileNames)
                    {
                        var ext = Path.GetExtension(file).ToLower();
                        // The extension is lowercased and checked again regardless of the picker
                        // filter, so only .gcode, .gc and .gco files are queued; "Part.GCODE"
                        // passes, "part.stl" is skipped.
                        if (ext == ".gcode" || ext == ".gc" || ext == ".gco")
                        {
                            // Each file has its own try, so one bad entry is logged and the rest
                            // are still added; no duplicate check is made, so a path picked twice
                            // is listed twice.
                            try
                            {
                                var GFile = new _File(Path.GetFileName(file), file);
                                Gcodes.Add(GFile);
                                LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventFileLoadedForamated, file));
                            }
                            catch (Exception exc)
                            {
                                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                                EventManager.Instance.LogError(exc);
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

        public ICommand OnDropFileCommand => new RelayCommand(p => { OnDropFileAction(p); });

        /// <summary>
        /// Expects the DragEventArgs of a drop; only file-drop payloads are read, and each file
        /// goes through the same extension filter as the picker.
        /// </summary>
        void OnDropFileAction(object p)
        {
            try
            {
                var parms = p as DragEventArgs;
                if (p != null && parms.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] files = (string[])parms.Data.GetData(DataFormats.FileDrop);
                    if (files.Count() > 0)
                    {
                        foreach (string file in files)
                        {
                            var ext = Path.GetExtension(file).ToLower();
                            if (ext == ".gcode" || ext == ".gc" || ext == ".gco")
                            {
                                try
                                {
                                    var GFile = new _File(Path.GetFileName(file), file);
                                    Gcodes.Add(GFile);
                                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventFileLoadedForamated, file));
                                }
                                catch (Exception exc)
                                {
                                    LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                                    EventManager.Instance.LogError(exc);
                                }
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

        public ICommand SelectedPrinterChangedCommand => new RelayCommand(async p => { await SelectedPrinterChangedAction(p); });
        /// <summary>
        /// Runs when the printer selection changes: it copies the new slug into PrinterName,
        /// activates that printer and reloads its model groups.
        /// </summary>
        async Task SelectedPrinterChangedAction(object p)
        {
            try
            {
                // A null argument or no selected printer leaves PrinterName and ModelGroups
                // unchanged.
                if (p != null && SelectedPrinter != null)
                {
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        PrinterName = SelectedPrinter.Slug;
                    });
                    // Activation uses the slug just stored in PrinterName, so it comes after the
                    // UI-thread update finishes.
                    await Server.SetPrinterActiveAsync(PrinterName, true);
                    var groups = await Server.GetModelGroupsAsync();
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        ModelGroups = groups;
                    });
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        public ICommand DeleteSelectedFilesCommand => new RelayCommand(async p => { await DeleteSelectedFilesAction(); });

        /// <summary>
        /// Asks for confirmation, then removes the selected entries from the upload list one at a
        /// time on the UI thread.
        /// </summary>
        async Task DeleteSelectedFilesAction()
        {
            try
            {
                if (await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogRemoveSelectedFilesFromListHeadline,
                                           Strings.DialogRemoveSelectedFilesFromListContent, MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
                {
                    try
                    {
                        // Works on a snapshot, so the loop does not depend on the selection list
                        // while items are removed from Gcodes.
                        var selected = new ArrayList(SelectedGcodeFiles);
                        for (int i = 0; i < selected.Count; i++)
                        {
                            object item = selected[i];
                            if (item is _File GFile)
                            {
                                LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, GFile.FileName));
                                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                                {
                                    Gcodes.Remove(GFile);
                                });
                            }
                        }
                    }
                    catch (Exception exc)
                    {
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

        public ICommand UploadFilesCommand => new RelayCommand(async p => { await UploadFilesAction(); });

        /// <summary>
        /// Uploads each queued file in order, then resets Progress and empties the queue; any
        /// failure stops the loop and leaves the list as it was.
        /// </summary>
        async Task UploadFilesAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsUploading = true;
                });
                // The callback only forwards the value to OnProgressUpdateAction, which sets
                // Progress.
                IProgress<int> prog = new Progress<int>(percent =>
                {
                    OnProgressUpdateAction(percent);
                });
                int counter = 0;
                // Gcodes is enumerated directly, so adding or removing files while this loop runs
                // throws, and that exception goes to the catch below.
                foreach (var gcode in Gcodes)
                {
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        UploadMessage = string.Format(Strings.UploadingFileFromFilesFormated, counter + 1, Gcodes.Count);
                    });
                    // The sentinel "#" sends the file plainly; any other group name sends it and
                    // moves it into that group, with 25000 passed as the last argument.
                    if (ModelGroup == "#")
                        await Server.SendGcodeAsync(PrinterName, gcode.FilePath);
                    else
                        await Server.SendAndMoveGcodeAsync(PrinterName, gcode.FilePath, ModelGroup, 25000);

                    if (prog != null)
                    {
                        // The percentage is taken before counter is incremented, so it counts the
                        // files finished before this one. With 4 files the reports are 0, 25 and
                        // 50, then 100 for the last file, because counter 3 equals Count − 1.
                        float percent = (float)counter / Gcodes.Count * 100;
                        if (counter < Gcodes.Count - 1)
                            prog.Report(Convert.ToInt32(percent));
                        else
                            prog.Report(100);
                    }
                    counter++;
                }
                // Reached only if every file was sent; after an exception Progress keeps its last
                // value and the queued files stay listed.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    Progress = 0;
                    Gcodes.Clear();
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsUploading = false;
            });
        }

        public ICommand RefreshPrinterListCommand => new RelayCommand(async p => { await RefreshPrinterListAction(); });

        /// <summary>
        /// Loads the printer list from the server, selects the printer whose slug equals
        /// PrinterName or else the first one, then activates it and loads its model groups.
        /// </summary>
        async Task RefreshPrinterListAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    // IsBusyCounter is raised here and lowered after the catch, so every refresh,
                    // failed or not, gives the count back.
                    IsBusyCounter++;
                });
                var printers = await Server.GetPrintersAsync();
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    Printers = printers;
                });
                // The list is replaced whole on the UI thread. An empty or null result leaves the
                // selection and groups unchanged.
                if (Printers?.Count > 0)
                {
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        // Load values
                        SelectedPrinter = Printers.FirstOrDefault(printer => printer.Slug == PrinterName);
                        // Example: for PrinterName "" and printers with slugs "a" and "b", no slug
                        // matches, so printer "a" is selected and SelectedPrinterProfile becomes
                        // "a".
                        if (SelectedPrinter != null)
                            SelectedPrinterProfile = SelectedPrinter.Slug;
                        else
                        {
                            if (Printers.Count > 0)
                            {
                                SelectedPrinter = Printers[0];
                                SelectedPrinterProfile = SelectedPrinter.Slug;
                            }
                        }
                    });
                    // Refresh Metadata
                    if (!string.IsNullOrEmpty(SelectedPrinterProfile))
                    {
                        // Uses SelectedPrinterProfile here, not PrinterName, so a fallback to the
                        // first printer activates that printer even though PrinterName still holds
                        // the old slug.
                        await Server.SetPrinterActiveAsync(SelectedPrinterProfile, true);
                        var groups = await Server.GetModelGroupsAsync();
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            ModelGroups = groups;
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }
        #endregion
    }

}
