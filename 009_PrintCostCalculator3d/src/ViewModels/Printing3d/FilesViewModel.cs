/*
 * Lists the stored 3D print files in a sorted, grouped and searchable WPF view, and adds, edits
 * and deletes them through dialogs. OnViewVisibleAsync calls LoadDatabaseSettingsAction, which
 * awaits LoadFilessAction and then restores the list-template setting. LoadFilessAction reads
 * every file with its children from the database handler Instance, stores them in Files and
 * rebuilds FilesView through CreateViewInfos. Every add, edit or delete writes to the database
 * first and then reloads the whole list. IsBusyCounter is raised and lowered around each load, and
 * IsLoading stops settings from being written back while they are being restored.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.IconPacks;
using MahApps.Metro.SimpleChildWindow;
using PrintCostCalculator3d.Models;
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
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using static PrintCostCalculator3d.Models.Database.DatabaseHandler;
using static PrintCostCalculator3d.Utilities.InstanceConverter;
using ApplicationSettingsKey = PrintCostCalculator3d.Enums.ApplicationSettingsKey;
using EventManager = PrintCostCalculator3d.Models.EventLogger.EventManager;

namespace PrintCostCalculator3d.ViewModels.Printing3d
{
    public partial class FilesViewModel : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// Shared by all message boxes and metro dialogs here, and also passed into each dialog
        /// view model it creates.
        /// </summary>
        private readonly IDialogCoordinator _dialogCoordinator;

        /// <summary>
        /// Replaced with a new view on every load by CreateViewInfos, so sorting, grouping and
        /// filtering are always applied to the latest file list.
        /// </summary>
        [ObservableProperty]
        ICollectionView _filesView;

        /// <summary>
        /// The single current item; EditSelectedFileAction reads its File.
        /// </summary>
        [ObservableProperty]
        FileViewInfo _selectedFileView;

        /// <summary>
        /// Multi-selection bound from the view; it starts as an empty list rather than null, so
        /// DeleteSelectedFilesCommand_CanExecute returns true from the start.
        /// </summary>
        [ObservableProperty]
        IList _selectedFilesView = new ArrayList();

        /// <summary>
        /// Each change is saved to the database by OnListViewItemTemplateChanged, except while
        /// IsLoading is true.
        /// </summary>
        [ObservableProperty]
        bool _listViewItemTemplate = true;

        /// <summary>
        /// Each non-null change rebuilds the filter in OnSearchFilesChanged.
        /// </summary>
        [ObservableProperty]
        string _searchFiles = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// The license handler is attached to LicenseManager's event, so the event keeps this
        /// instance referenced.
        /// </summary>
        public FilesViewModel(IDialogCoordinator dialog)
        {
            _dialogCoordinator = dialog;
            // Takes the current license state once; after that it is updated only through
            // LicenseManager_OnLicenseStateChanged.
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;
            LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventViewInitFormated, GetType().Name));
        }
        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            // Event arguments that are null are ignored, so the current license state is kept.
            if (e is null) return;
            IsLicenseValid = e.IsLicenseValid;
        }
        #endregion

        #region eMethods

        #region Databases
        public ICommand LoadDatabaseSettingsCommand
        {
            get { return new RelayCommand(async p => await LoadDatabaseSettingsAction()); }
        }
        /// <summary>
        /// Raises the busy counter, awaits the file load, then reads the list-template setting on a
        /// worker thread and applies it on the UI thread. The counter is lowered after the
        /// try/catch, so it stays balanced after a handled error too.
        /// </summary>
        async Task LoadDatabaseSettingsAction()
        {
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                // Holds only the file load, so WhenAll finishes once that load is done.
                List<Task> tasks = new()
                    { LoadFilessAction() };
                await Task.WhenAll(tasks);
                await Task.Run(async () =>
                {
                    Dictionary<ApplicationSettingsKey, object> settings = await Instance.GetSettingsDictionaryAsync(new()
                        {
                            ApplicationSettingsKey.Calculation_ListViewItemTemplate,
                        });
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // Setting IsLoading around the assignment stops
                            // OnListViewItemTemplateChanged from writing the value it just read
                            // back to the database.
                            IsLoading = true;
                            // If the key is missing from the returned dictionary, the default of
                            // true is used.
                            ListViewItemTemplate = GetSettingsObject<bool>(settings, ApplicationSettingsKey.Calculation_ListViewItemTemplate, true);
                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(WorkstepViewModel));
                        }
                        catch (Exception ex)
                        {
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                            EventManager.Instance.LogError(ex);
                        }

                    });
                });
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                await _dialogCoordinator.ShowMessageAsync(this,
                    Strings.DialogExceptionHeadline,
                    string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
            // Sits outside the try block, so it runs on success and after the catch has shown the
            // error dialog.
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }
        #endregion

        public ICommand LoadFilesCommand
        {
            get { return new RelayCommand(async p => await LoadFilessAction()); }
        }
        /// <summary>
        /// Returns at once while IsLoadingWorksteps is set. Otherwise it fetches the files on a
        /// worker thread and sets Files and the view on the UI thread, with IsLoading true from
        /// before the fetch until the new view is built.
        /// </summary>
        async Task LoadFilessAction()
        {
            if (IsLoadingWorksteps)
                return;
            try
            {
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });

                await Task.Run(async () =>
                {
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        IsLoading = true;
                    });

                    // The database call runs off the UI thread; only the property updates after it
                    // are marshalled back.
                    List<File3d> list = await Instance.GetFilesWithChildrenAsync();
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        Files = new ObservableCollection<File3d>(list) ?? new();
                        // Must run after Files is assigned, because it builds the view from Files.
                        CreateViewInfos();
                        IsLoading = false;
                    });
                });
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                await _dialogCoordinator.ShowMessageAsync(this,
                    Strings.DialogExceptionHeadline,
                    string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }

        #region GoPro
        public ICommand GoProCommand
        {
            get { return new RelayCommand(async p => await GoProAction()); }
        }
        async Task GoProAction()
        {
            try
            {
                await ConfirmExternalUriHelper.OpenExternalUriAsync(
                    GlobalStaticConfiguration.GoProUri,
                    this,
                    _dialogCoordinator,
                    contentHeadline: Strings.DialogGoProHeadline,
                    content: Strings.DialogGoProContent
                    );
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }
        #endregion
        #endregion

        #region FileFunctions
        public ICommand AddNewFileCommand
        {
            get { return new RelayCommand(async p => await AddNewFilepAction()); }
        }
        /// <summary>
        /// Shows a metro dialog whose view model takes two callbacks. The first hides the dialog,
        /// converts the entered data with GetFileFromInstance, saves the file with its children and
        /// reloads the list. The second only hides the dialog.
        /// </summary>
        async Task AddNewFilepAction()
        {
            try
            {
                CustomDialog _dialog = new()
                {
                    Title = Strings.ManualPrintJobInformation,
                };

                NewManualPrintJobInfoDialogViewModel context = new(async (instance) =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    File3d file = GetFileFromInstance(instance);

                    await Instance.SetFileWithChildrenAsync(file);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, file?.Name));
                    // Runs the reload on the thread pool; LoadFilessAction marshals its own UI
                    // updates.
                    await Task.Run(LoadFilessAction);
                }, (instance) =>
                {
                    // Not awaited, so the cancel callback returns before the dialog has finished
                    // hiding.
                    _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                },
                _dialogCoordinator);
                NewManualPrintJobInfoDialog dialog = new()
                {
                    DataContext = context
                };
                _dialog.Content = dialog;
                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                await _dialogCoordinator.ShowMessageAsync(this,
                    Strings.DialogExceptionHeadline,
                    string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
        }

        // Open Child Window
        public ICommand AddNewFileChildWindowCommand
        {
            get { return new RelayCommand(async p => await AddNewFileChildWindowAction()); }
        }
        /// <summary>
        /// Uses the same save and cancel flow as AddNewFilepAction, but shows a modal ChildWindow
        /// over the main window. Because it has no close button and Escape is disabled, only the
        /// two callbacks close it.
        /// </summary>
        async Task AddNewFileChildWindowAction()
        {
            try
            {
                ChildWindow _childWindow = new ChildWindow()
                {
                    Title = Strings.AddManuelPrintFileInformation,
                    AllowMove = true,
                    ShowCloseButton = false,
                    CloseByEscape = false,
                    IsModal = true,
                    OverlayBrush = new SolidColorBrush()
                    {
                        Opacity = 0.7,
                        Color = (Color)Application.Current.Resources["MahApps.Colors.Gray2"],
                    },
                    Padding = new Thickness(50),

                };

                NewManualPrintJobInfoDialogViewModel context = new(async (instance) =>
                {
                    _childWindow.Close();
                    File3d file = GetFileFromInstance(instance);

                    await Instance.SetFileWithChildrenAsync(file);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, file?.Name));
                    await Task.Run(LoadFilessAction);
                }, (instance) =>
                {
                    _childWindow.Close();

                },
                _dialogCoordinator);
                NewManualPrintJobInfoDialog dialog = new()
                {
                    DataContext = context
                };
                _childWindow.Content = dialog;
                await ChildWindowManager.ShowChildWindowAsync(Application.Current.MainWindow, _childWindow);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
                await _dialogCoordinator.ShowMessageAsync(this,
                    Strings.DialogExceptionHeadline,
                    string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
        }

        public ICommand DeleteFileCommand
        {
            get { return new RelayCommand(async p => await DeleteFileAction(p)); }
        }
        /// <summary>
        /// Does nothing unless the parameter is a File3d. It asks for confirmation and then deletes
        /// and reloads only on an affirmative answer. Errors are logged without a dialog.
        /// </summary>
        async Task DeleteFileAction(object parameter)
        {
            try
            {
                if (parameter is File3d file)
                {
                    MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this,
                        Strings.DialogDeleteSelectedFilesHeadline,
                        Strings.DialogDeleteSelectedFilesContent,
                    MessageDialogStyle.AffirmativeAndNegative, null);
                    if (result == MessageDialogResult.Affirmative)
                    {
                        LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, file.Name));
                        // Deletes first and reloads afterwards, so the refreshed list no longer
                        // contains the deleted file.
                        await Instance.DeleteFileAsync(file);
                        await Task.Run(LoadFilessAction);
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
            get { return new RelayCommand(async p => await DeleteSelectedFilesAction(), p => DeleteSelectedFilesCommand_CanExecute()); }
        }
        private bool DeleteSelectedFilesCommand_CanExecute()
        {
            // Checks only for null, so the command also runs with an empty selection; after
            // confirmation that just reloads the list.
            return SelectedFilesView is not null;
        }
        /// <summary>
        /// Confirms once for the whole selection, deletes each selected file in turn and reloads a
        /// single time at the end.
        /// </summary>
        async Task DeleteSelectedFilesAction()
        {
            try
            {
                MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this,
                    Strings.DialogDeleteSelectedWorkstepsHeadline,
                    Strings.DialogDeleteSelectedWorkstepsContent,
                MessageDialogStyle.AffirmativeAndNegative, null);
                if (result == MessageDialogResult.Affirmative)
                {
                    // Copies the selection first, so the loop walks a fixed list even if the bound
                    // selection changes during the awaited deletes.
                    IList items = new ArrayList(SelectedFilesView);
                    for (int i = 0; i < items.Count; i++)
                    {
                        // Selected items that are not FileViewInfo are skipped.
                        if (items[i] is FileViewInfo file)
                        {
                            LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, file.Name));
                            await Instance.DeleteFileAsync(file.File);
                        }
                    }
                    await Task.Run(LoadFilessAction);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand EditSelectedFileCommand
        {
            get { return new RelayCommand(async p => await EditSelectedFileAction(), p => EditSelectedFileCommand_CanExecute()); }
        }
        private bool EditSelectedFileCommand_CanExecute()
        {
            // Allows editing only when exactly one row is selected; a null selection list makes
            // the comparison false.
            return SelectedFileView is not null && SelectedFilesView?.Count == 1;
        }
        /// <summary>
        /// Passes the selected row's File3d to EditFileAction, which shows the edit dialog.
        /// </summary>
        async Task EditSelectedFileAction()
        {
            try
            {
                File3d file = SelectedFileView.File;
                await EditFileAction(file);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        public ICommand EditFileCommand
        {
            get { return new RelayCommand(async p => await EditFileAction(p)); }
        }
        /// <summary>
        /// Works like adding a file, but also passes the existing file to the dialog view model. On
        /// save it logs the old name next to the new one and reloads the list.
        /// </summary>
        async Task EditFileAction(object parameter)
        {
            try
            {
                // A parameter that is not a File3d makes this return without any dialog.
                if (parameter is not File3d selectedFile) return;
                CustomDialog _dialog = new()
                {
                    Title = Strings.ManualPrintJobInformation,
                };

                NewManualPrintJobInfoDialogViewModel context = new(async (instance) =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    File3d file = GetFileFromInstance(instance);

                    await Instance.SetFileWithChildrenAsync(file);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventEditedItemFormated, selectedFile?.Name, file?.Name));
                    await Task.Run(async () =>
                    {
                        await LoadFilessAction();
                    });
                }, (instance) =>
                {
                    _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                },
                _dialogCoordinator,
                selectedFile);
                NewManualPrintJobInfoDialog dialog = new()
                {
                    DataContext = context
                };
                _dialog.Content = dialog;
                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex);
            }
        }

        #endregion


        /// <summary>
        /// Wraps each File3d in a FileViewInfo that carries its name, the file itself, an icon and
        /// a group key. It then builds a fresh collection view from that list, sorted by name and
        /// grouped by the key, on the UI thread.
        /// </summary>
        void CreateViewInfos()
        {
            DispatchManager.UpdateUIThreadSave(() =>
            {
                FilesView = new CollectionViewSource()
                {
                    Source = (from p in Files
                              select new FileViewInfo()
                              {
                                  Name = p.Name,
                                  File = p,
                                  Icon = new Canvas() { Children = { new PackIconModern() { Kind = PackIconModernKind.CabinetFiles } } },
                                  Group = p.CalculationId.ToString(),
                              }).ToList()
                }.View;
                // The strings "Name" and "Group" are property names on FileViewInfo; if those
                // properties are renamed, sorting and grouping silently stop working.
                FilesView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                FilesView.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
            });

        }
        /// <summary>
        /// Runs the full load on the thread pool, then raises IsLicenseValid on the UI thread so
        /// bindings re-read the license state.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    OnPropertyChanged("IsLicenseValid");
                });
            });
        }
        public void OnViewHide()
        {
        }

        #region Observable Properties

        /// <summary>
        /// Generated change hook; the IsLoading check keeps the value restored in
        /// LoadDatabaseSettingsAction from being saved straight back.
        /// </summary>
        partial void OnListViewItemTemplateChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Calculation_ListViewItemTemplate, value);
        }

        /// <summary>
        /// A null search text leaves the current filter in place. Otherwise the filter matches only
        /// FileViewInfo items, compares text case-insensitively by lower-casing both sides, and is
        /// assigned after the Refresh call.
        /// </summary>
        partial void OnSearchFilesChanged(string value)
        {
            if (value is not null)
            {
                FilesView?.Refresh();
                Predicate<object> filter = o =>
                {
                    if (o is not FileViewInfo item) return false;

                    var split = value.ToLower().Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    // Empty text gives zero words, and Contains("") is true, so every file shows.
                    // Text with only spaces also takes this branch and is matched as it stands.
                    if (split.Length == 1 || split.Length == 0)
                    {
                        // A single word must appear in the name; for example "benchy" matches a
                        // file named "3DBenchy".
                        return item.Name.ToLower().Contains(value.ToLower());
                    }
                    else
                    {
                        // With several words, a file matches when any word is in its name or any
                        // word is in its file path. For example "cube stl" matches a file whose
                        // path contains "stl" even if its name has neither word.
                        return split.Any(item.Name.ToLower().Contains) || split.Any(item.File.FilePath.ToLower().Contains);
                    }

                };
                CollectionViewSource.GetDefaultView(FilesView).Filter = filter;
            }
        }
        #endregion
    }
}
