/*
 * Backs a dialog that collects G-code files, either from a file browser or by drag-and-drop, and
 * uploads them one after another to OctoPrintClient.Instance at the chosen Location and Target.
 * Browsing and dropping share the same extension filter and add entries to Gcodes. Deleting works
 * on a copy of the bound selection after a confirmation prompt. Uploading sets IsUploading,
 * reports progress through a Progress<int> into Progress, and clears the list only if every file
 * succeeded. Save and cancel are delegated to caller callbacks that receive this view model.
 */
using TelmeNia.API.OctoPrint;
using TelmeNia.API.OctoPrint.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using Newtonsoft.Json;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Files;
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
using System.Windows.Threading;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class OctoPrintUploadModelDialogViewModel : ViewModelBase
    {
        readonly IDialogCoordinator _dialogCoordinator;

        /// <summary>
        /// This is assigned last in the constructor's try block, so it stays null if an earlier
        /// step there throws.
        /// </summary>
        private readonly OctoPrintClient Server;

        #region Properties
        [ObservableProperty]
        bool isUploading;

        [ObservableProperty]
        int progress;

        [ObservableProperty]
        string uploadMessage = string.Empty;

        [ObservableProperty]
        OctoPrintFileLocation location;

        [ObservableProperty]
        ObservableCollection<OctoPrintFileLocation> locations = [];

        [ObservableProperty]
        _File gcode;

        [ObservableProperty]
        ObservableCollection<_File> gcodes = [];

        /// <summary>
        /// This holds the selection bound from the view. DeleteSelectedFilesAction casts it to
        /// ICollection so that it can copy it.
        /// </summary>
        [ObservableProperty]
        IList selectedGcodeFiles = new ArrayList();

        /// <summary>
        /// The constructor overwrites this "local" default with its target argument, which itself
        /// defaults to an empty string. The value is then passed unchanged to UploadFileAsync.
        /// </summary>
        [ObservableProperty]
        string target = "local";
        #endregion

        #region Constructor
        public OctoPrintUploadModelDialogViewModel(
            Action<OctoPrintUploadModelDialogViewModel> saveCommand,
            Action<OctoPrintUploadModelDialogViewModel> cancelHandler,
            IDialogCoordinator dialogCoordinator,
            OctoPrintFileLocation location = null,
            string target = "",
            ObservableCollection<_File> files = null
            )
        {
            SaveCommand = new RelayCommand((p) => saveCommand(this));
            CancelCommand = new RelayCommand((p) => cancelHandler(this));
            _dialogCoordinator = dialogCoordinator;

            // Licensing
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            try
            {
                // Locations[0] is the fallback when no location is passed. If GetList returns
                // nothing, the indexer throws, the catch logs the error, and Target and Server are
                // left unset.
                Locations = new ObservableCollection<OctoPrintFileLocation>(OctoPrintFileLocation.GetList());
                // The ?? [] lets callers pass null and still get an empty, bindable collection.
                Gcodes = files ?? [];
                Location = location ?? Locations[0];
                Target = target;
                Server = OctoPrintClient.Instance;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported rather than rethrown, so the dialog still
                // opens with whatever was set before the failure.
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            if (e == null)
                return;
            IsLicenseValid = e.IsLicenseValid;
        }
        #endregion

        #region Methods
        /// <summary>
        /// This is invoked by the Progress&lt;int&gt; created in UploadFilesAction.
        /// Progress&lt;T&gt; posts to the synchronization context captured at its creation, so it
        /// runs on the UI thread when the upload was started from the UI.
        /// </summary>
        private void OnProgressUpdateAction(int progress)
        {
            Progress = progress;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each get builds a new RelayCommand. The command keeps no state of its own, so this is
        /// harmless.
        /// </summary>
        public ICommand ReadGcodeFileCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    ReadGcodeFileAction();
                });
            }
        }

        private void ReadGcodeFileAction()
        {
            try
            {
                List<string> files = FileManager.BrowseFiles(StaticStrings.FilterGCodeFile);
                foreach (string file in files)
                {
                    string ext = Path.GetExtension(file);

                    // The comparison is case-insensitive through ToLower. For example,
                    // "Part.GCODE" passes, while "part.stl" or a file with no extension is skipped
                    // without any message.
                    if (
                        ext.ToLower() != ".gcode"
                        && ext.ToLower() != ".gc"
                        && ext.ToLower() != ".gco"
                        )
                        continue;

                    // Readed file must be Gcode
                    try
                    {
                        // The bare file name and the full path are both passed. The list does not
                        // check for duplicates, so choosing the same file twice lists it, and
                        // later uploads it, twice.
                        _File newFile = new(Path.GetFileName(file), file);
                        Gcodes.Add(newFile);
                        // A failure while adding one file is caught here, so the remaining files
                        // in the loop are still processed.
                        LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventFileLoadedForamated, file));
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                        EventManager.Instance.LogError(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand OnDropFileCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    OnDropFileAction(p);
                });
            }
        }
        private void OnDropFileAction(object p)
        {
            // Hanling drop event
            try
            {
                // Any parameter that is not a drag event carrying file-drop data is ignored
                // without a message.
                if (p is DragEventArgs files && p != null && files.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    // If the drop data is not a string array, the as-cast yields null, Count()
                    // then throws, and the outer catch logs the error.
                    string[] droppedFilePaths = files.Data.GetData(DataFormats.FileDrop) as string[];
                    if (droppedFilePaths.Count() > 0)
                    {
                        foreach (string file in droppedFilePaths)
                        {
                            string ext = Path.GetExtension(file);

                            if (
                                ext.ToLower() != ".gcode"
                                && ext.ToLower() != ".gc"
                                && ext.ToLower() != ".gco"
                                )
                                continue;

                            // Readed file must be Gcode
                            try
                            {
                                // This repeats the browse path: the same extension filter, the
                                // same entry shape, and the same per-file error handling.
                                _File newFile = new(Path.GetFileName(file), file);
                                Gcodes.Add(newFile);
                                LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventFileLoadedForamated, file));
                            }
                            catch (Exception ex)
                            {
                                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                                EventManager.Instance.LogError(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand DeleteSelectedFilesCommand
        {
            get
            {
                return new RelayCommand(async (p) =>
                {
                    await DeleteSelectedFilesAction();
                });
            }
        }
        private async Task DeleteSelectedFilesAction()
        {
            try
            {
                // Any answer other than Affirmative leaves the list unchanged.
                MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this,
                    Strings.DialogRemoveSelectedFilesFromListHeadline,
                    Strings.DialogRemoveSelectedFilesFromListContent,
                    MessageDialogStyle.AffirmativeAndNegative);
                if (result == MessageDialogResult.Affirmative)
                {
                    // Use a copy of the selected items, otherwise the app crashes!
                    try
                    {
                        // Removing an item from Gcodes can change the bound selection while it is
                        // being iterated, so the loop walks a snapshot instead. If the selection
                        // is not an ICollection, the cast throws and the inner catch logs it.
                        IList selectedItems = new ArrayList((ICollection)SelectedGcodeFiles);
                        for (int i = 0; i < selectedItems.Count; i++)
                        {
                            object modelFile = selectedItems[i];
                            // Entries that are not _File objects are skipped.
                            if (modelFile is _File selectedFile)
                            {
                                LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, selectedFile.FileName));
                                // Gcodes is bound to the view, so each removal is dispatched to
                                // the UI thread. Awaiting each one keeps the removals in selection
                                // order.
                                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                                {
                                    Gcodes.Remove(selectedFile);
                                });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                        EventManager.Instance.LogError(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                // Display the message
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
        }

        public ICommand UploadFilesCommand
        {
            get
            {
                return new RelayCommand(async (p) =>
                {
                    await UploadFilesAction();
                });
            }
        }
        private async Task UploadFilesAction()
        {
            try
            {
                // The flag is raised before any upload starts, so the view can reflect the busy
                // state for the whole run.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsUploading = true;
                });

                IProgress<int> prog = new Progress<int>(percent => OnProgressUpdateAction(percent));
                int i = 0;
                // Files are uploaded sequentially, and each upload is awaited before the next
                // begins. The loop enumerates Gcodes itself, so the list is only cleared after the
                // loop has finished.
                foreach (_File file in Gcodes)
                {
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        // The lambda captures i, and it is awaited before i++, so the message
                        // shows the current position; for example, the second of three files shows
                        // 2 and 3.
                        UploadMessage = string.Format(Strings.UploadingFileFromFilesFormated, i + 1, Gcodes.Count);
                    });
                    await Server.UploadFileAsync(Location, Target, file.FilePath, false, false);
                    if (prog != null)
                    {
                        // Progress counts the files finished before the current one, and the last
                        // file jumps straight to 100. With 4 files, the reports are 0, 25, 50,
                        // then 100.
                        float pst = (i / (float)Gcodes.Count) * 100;
                        if (i < Gcodes.Count - 1)
                            prog.Report(Convert.ToInt32(pst));
                        else
                            prog.Report(100);
                    }
                    i++;
                }
                // This runs only when every upload succeeded. If one throws, the remaining files
                // are not sent, the list keeps all its entries, and Progress keeps its last
                // reported value.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    Progress = 0;
                    Gcodes.Clear();
                });
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }

            // This sits outside the try, so IsUploading is reset after both success and failure.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsUploading = false;
            });
        }

        /// <summary>
        /// These work as in the selection dialog: each passes this view model to the caller's
        /// callback.
        /// </summary>
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

    }
}
