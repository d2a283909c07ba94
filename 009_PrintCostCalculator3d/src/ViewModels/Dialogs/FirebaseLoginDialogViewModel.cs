/*
 * Backs a dialog that runs an external slicer program over a list of STL files and keeps a saved
 * list of named command presets for each slicer. On construction it starts loading the slicer list
 * and the presets from the settings database in the background. The loaded values go through the
 * property setters while IsLoading is raised, so they are not written straight back. Choosing a
 * slicer or changing the presets rebuilds a grouped, filtered view of the presets, and a chosen
 * preset fills the command text that feeds the preview string. SliceAction starts slicer
 * processes, writes its progress into Console and can collect G-code files into FilesForImport;
 * the save and cancel callbacks receive the whole instance.
 */
using TelmeNia.Print3d.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Print3d.SQLite.SlicerAdditions;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.Documentation;
using PrintCostCalculator3d.Models.Events;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.Views.Dialogs;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Windows.Input;

namespace PrintCostCalculator3d.ViewModels.Dialogs
{
    /// <summary>
    /// Class FirebaseLoginDialogViewModel.
    /// Implements the <see cref="PrintCostCalculator3d.Utilities.ViewModelBase" />
    /// </summary>
    /// <seealso cref="PrintCostCalculator3d.Utilities.ViewModelBase" />
    public class FirebaseLoginDialogViewModel : ViewModelBase
    {
        #region Private Members
        /// <summary>
        /// Shows every message box, input box and custom dialog here, always with this view model
        /// passed as the dialog context.
        /// </summary>
        private readonly IDialogCoordinator _dialogCoordinator;
        /// <summary>
        /// Active slicer. Its InstallationPath, SlicerName and ExecutionType drive the preview
        /// string, the preset filter and how SliceAction starts processes, and several methods read
        /// it without a null check.
        /// </summary>
        private Slicer3d _slicerName;

        /// <summary>
        /// Saved presets for all slicers, while the view shows only those of the active slicer.
        /// Saving a preset replaces this with a new collection, so the change handler has to be
        /// attached again each time.
        /// </summary>
        ObservableCollection<Slicer3dCommand> _commands = new();
        /// <summary>
        /// Built from a snapshot list of Commands, so it does not follow later changes and must be
        /// rebuilt whenever Commands changes.
        /// </summary>
        ICollectionView _commandsView;
        Slicer3dCommand _selectedSlicerCommand;
        IList _SelectedSlicerCommands = new ArrayList();

        string _slicerCommand = string.Empty;
        bool _isWorking;
        /// <summary>
        /// Regex tested against bare file names during G-code import. It has no start anchor, so
        /// any tail of the name can match. For part.gcode, the first class takes the a, the second
        /// takes rt and the last group takes .gcode, so the file matches.
        /// </summary>
        string _outputFileFormat = @"([filename])+([A-Za-z0-9-_.])+(.gcode|.gco|.gc)$";


        /// <summary>
        /// When true, SliceAction scans the STL file's folder for G-code after each captured run.
        /// </summary>
        private bool _importGcode = true;
        private bool _includeFilePathAutomatically = true;
        /// <summary>
        /// When true, command-line slicers get one process for each STL file; when false, all paths
        /// go into a single call after the loop.
        /// </summary>
        private bool _multipleInstances = true;

        /// <summary>
        /// Preview of the call, such as slicer.exe --export [filepath]. It is always recomputed by
        /// UpdateExecutionString.
        /// </summary>
        string _executionString;
        /// <summary>
        /// Run log shown to the user. SliceAction clears it at the start and then only appends to
        /// it.
        /// </summary>
        string _console = string.Empty;
        /// <summary>
        /// Full paths of G-code files found for import; SliceAction adds each path at most once.
        /// </summary>
        ObservableCollection<string> _filesForImport = new();
        ObservableCollection<Stl> _stlFiles = new();

        /// <summary>
        /// Slicers read from the settings database; the first one becomes active after loading.
        /// </summary>
        ObservableCollection<Slicer3d> _slicers = new();


        #endregion

        #region Properties


        /// <summary>
        /// Active slicer. Outside of loading, each change is stored as the active slicer setting.
        /// The preset view is then rebuilt for the new slicer before the preview string is
        /// recomputed.
        /// </summary>
        public Slicer3d SlicerName
        {
            get => _slicerName;
            set
            {
                if (_slicerName == value) return;
                if (!IsLoading)
                {
                    DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Slicer_ActiveSlicer, value);
                }
                _slicerName = value;
                CreateSlicerCommandViewInfos();
                OnPropertyChanged();
                // Set default values
                UpdateExecutionString();
            }
        }
        /// <summary>
        /// Replacing the collection stores it in the settings unless loading is in progress, and
        /// rebuilds the view. Item changes inside the collection go through
        /// Commands_CollectionChanged instead, and only if that handler is attached.
        /// </summary>
        public ObservableCollection<Slicer3dCommand> Commands
        {
            get => _commands;
            set
            {
                if (_commands == value) return;
                if (!IsLoading)
                {
                    DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Slicer_Commands, value);
                }
                _commands = value;
                CreateSlicerCommandViewInfos();
                OnPropertyChanged();
            }
        }
        public ICollectionView CommandsView
        {
            get { return _commandsView; }
            set
            {
                if (_commandsView != value)
                {
                    _commandsView = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// The field is assigned before SlicerCommand, so the deselect check in SlicerCommand sees
        /// the new selection and keeps it. Setting null also sets the command text to null.
        /// </summary>
        public Slicer3dCommand SelectedSlicerCommand
        {
            get => _selectedSlicerCommand;
            set
            {
                if (_selectedSlicerCommand == value) return;
                _selectedSlicerCommand = value;
                SlicerCommand = value?.Command;
                OnPropertyChanged();
            }
        }
        public IList SelectedSlicerCommands
        {
            get => _SelectedSlicerCommands;
            set
            {
                if (Equals(value, _SelectedSlicerCommands)) return;
                _SelectedSlicerCommands = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Command text typed or taken from a preset. Any value that differs from the selected
        /// preset clears the selection, so a later save asks for a new name instead of offering to
        /// overwrite.
        /// </summary>
        public string SlicerCommand
        {
            get => _slicerCommand;
            set
            {
                if (_slicerCommand != value)
                {
                    _slicerCommand = value;
                    OnPropertyChanged();
                    UpdateExecutionString();
                    // Deselect selected slicer command, when the value was changed by the user
                    if (SelectedSlicerCommand?.Command != value)
                    {
                        SelectedSlicerCommand = null;
                    }
                }
            }
        }
        public string OutputFileFormat
        {
            get => _outputFileFormat;
            set
            {
                if (_outputFileFormat == value) return;
                _outputFileFormat = value;
                OnPropertyChanged();
            }
        }
        public bool IsWorking
        {
            get => _isWorking;
            set
            {
                if (_isWorking == value) return;
                _isWorking = value;
                OnPropertyChanged();
            }
        }

        public bool ImportGcode
        {
            get => _importGcode;
            set
            {
                if (_importGcode != value)
                {
                    _importGcode = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Changing it recomputes the preview, which ends with [filepath] only while this is true.
        /// </summary>
        public bool IncludeFilePathAutomatically
        {
            get => _includeFilePathAutomatically;
            set
            {
                if (_includeFilePathAutomatically == value) return;
                _includeFilePathAutomatically = value;
                UpdateExecutionString();
                OnPropertyChanged();
            }
        }
        public bool MultipleInstances
        {
            get => _multipleInstances;
            set
            {
                if (_multipleInstances != value)
                {
                    _multipleInstances = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Any assignment is followed by UpdateExecutionString, which assigns the computed preview
        /// again. The equality guard ends that second pass, so an outside value is always replaced
        /// by the computed string before listeners are told.
        /// </summary>
        public string ExecutionString
        {
            get => _executionString;
            set
            {
                if (_executionString == value) return;
                _executionString = value;
                UpdateExecutionString();
                OnPropertyChanged();
            }
        }
        public string Console
        {
            get => _console;
            set
            {
                if (_console != value)
                {
                    _console = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Listeners are also told when items change, through FilesForImport_CollectionChanged.
        /// </summary>
        public ObservableCollection<string> FilesForImport
        {
            get => _filesForImport;
            set
            {
                if (_filesForImport != value)
                {
                    _filesForImport = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Listeners are also told when items change, through StlFiles_CollectionChanged, which the
        /// constructor attaches to the passed collection.
        /// </summary>
        public ObservableCollection<Stl> StlFiles
        {
            get => _stlFiles;
            set
            {
                if (_stlFiles != value)
                {
                    _stlFiles = value;
                    OnPropertyChanged();
                }
            }
        }
        public ObservableCollection<Slicer3d> Slicers
        {
            get => _slicers;
            set
            {
                if (_slicers == value) return;
                _slicers = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FirebaseLoginDialogViewModel"/> class.
        /// </summary>
        /// <param name="saveCommand">The save command.</param>
        /// <param name="cancelHandler">The cancel handler.</param>
        /// <param name="dialogCoordinator">The dialog coordinator.</param>
        /// <param name="stlFiles">The stl files.</param>
        public FirebaseLoginDialogViewModel(Action<FirebaseLoginDialogViewModel> saveCommand, Action<FirebaseLoginDialogViewModel> cancelHandler, IDialogCoordinator dialogCoordinator, ObservableCollection<Stl> stlFiles)
        {
            // Every later dialog call passes this instance as context, so the coordinator has to
            // find a view bound to it.
            _dialogCoordinator = dialogCoordinator;
            // Copies the current license state once; the handler below keeps it in step with later
            // changes.
            IsLicenseValid = LicenseManager.LicensesIsValid;
            LicenseManager.OnLicenseStateChanged += LicenseManager_OnLicenseStateChanged;

            // Created once, unlike the other commands. Both forward this instance to the callbacks
            // the caller passed in.
            SaveCommand = new RelayCommand((p) =>
            {
                saveCommand(this);
            });
            CancelCommand = new RelayCommand((p) =>
            {
                cancelHandler(this);
            });
            try
            {
                // A null list becomes an empty collection, so SliceAction has no files to loop
                // over and the handler can still be attached.
                StlFiles = stlFiles ?? new();
                StlFiles.CollectionChanged += StlFiles_CollectionChanged;
                FilesForImport.CollectionChanged += FilesForImport_CollectionChanged;
                // Fire-and-forget: the constructor returns before the settings arrive, so Slicers,
                // Commands and SlicerName stay empty or null until the load finishes.
                _ = Task.Run(async () =>
                {
                    await OnDialogVisibleAsync();
                });
                // Logged only when setup above did not throw; the catch logs the failure instead
                // of letting the constructor fail.
                LogHelper.LogInfoThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventViewInitFormated, this.GetType().Name));
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Runs for each add or remove on the attached collection. It rebuilds the view and writes
        /// the full list to the settings database each time.
        /// </summary>
        private void Commands_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CreateSlicerCommandViewInfos();
            // Save the changed commands
            DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Slicer_Commands, Commands);
        }

        private void LicenseManager_OnLicenseStateChanged(object sender, LicenseStateChangedEventArgs e)
        {
            // Events without arguments are ignored, keeping the last known state.
            if (e is null) return;
            IsLicenseValid = e.IsLicenseValid;
        }

        private void StlFiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Raises a change for the property itself so bindings on it read the collection again
            // when only its items changed.
            OnPropertyChanged(nameof(StlFiles));
        }
        private void FilesForImport_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(FilesForImport));
        }
        #endregion

        #region ICommands & Actions

        /// <summary>
        /// Each read of this property creates a new RelayCommand instance.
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
        /// Reads both settings on a worker thread and then applies them on the UI thread. The busy
        /// counter is raised first and lowered at the end, after the try and catch blocks.
        /// </summary>
        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                await Task.Run(async () =>
                {
                    // Asks only for the slicer list and the preset list, in a single database
                    // call.
                    var settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(new()
                    {
                        ApplicationSettingsKey.Slicer_Slicers,
                        ApplicationSettingsKey.Slicer_Commands,
                    });
                    _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // Makes the SlicerName and Commands setters skip writing the
                            // just-loaded values back to the database.
                            IsLoading = true;
                            Slicers = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Slicer_Slicers, new ObservableCollection<Slicer3d>());
                            // Set before Commands, so this view rebuild still uses the old
                            // presets; the Commands assignment below rebuilds it with the loaded
                            // ones. An empty list gives a null slicer.
                            SlicerName = Slicers?.FirstOrDefault();
                            // A missing key gives an empty collection as the default.
                            Commands = DatabaseHandler.GetSettingsObject(settings, ApplicationSettingsKey.Slicer_Commands, new ObservableCollection<Slicer3dCommand>());
                            // Attached only after the assignment, so later edits to the loaded
                            // collection are saved; loading itself does not trigger a save.
                            Commands.CollectionChanged += Commands_CollectionChanged;
                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, PrintCostCalculator3d.Resources.Localization.Strings.EventPageRefreshedFormated, "SliceStlDialogViewModel");
                        }
                        catch (Exception exc)
                        {
                            LogHelper.LogErrorThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                            EventManager.Instance.LogError(exc);
                        }
                    });
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
                // Reached only for failures outside the UI-thread block, which logs its own errors
                // without showing a dialog.
                await _dialogCoordinator.ShowMessageAsync(this, PrintCostCalculator3d.Resources.Localization.Strings.DialogExceptionHeadline, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.DialogExceptionFormatedContent, exc.Message));
            }
            // Cleanup

            _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                // Runs after both success and a handled failure, which keeps the counter balanced
                // with the increment above.
                IsBusyCounter--;
            });
        }

        /// <summary>
        /// Opens the help page for the slicer dialog; a new command object is created on each read.
        /// </summary>
        public ICommand OpenDocumentationCommand => new RelayCommand((p) =>
        {
            OpenDocumentationAction();
        });
        private void OpenDocumentationAction()
        {
            DocumentationManager.OpenDocumentation(DocumentationIdentifier.SlicerDialog);
        }
        public ICommand SliceCommand => new RelayCommand(async (p) =>
        {
            await SliceAction();
        });
        /// <summary>
        /// Runs the active slicer for every STL file, in one of two ways chosen by the slicer's
        /// ExecutionType. Every exit path, including the early return, ends with IsWorking false
        /// through the finally block.
        /// </summary>
        private async Task SliceAction()
        {
            try
            {
                // Only an existing executable file is started; otherwise the user sees a not-found
                // message. A null SlicerName throws here and ends in the catch block.
                if (File.Exists(SlicerName.InstallationPath))
                {
                    // Placeholder token in SlicerCommand that is replaced by each quoted STL path.
                    // It is the same token UpdateExecutionString adds to the preview.
                    var outputFileName = "[filepath]";
                    // Gathers quoted paths for the single-call mode; it stays empty in every other
                    // mode.
                    StringBuilder sb = new();

                    _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        // Reset at the start of each run, so the log shows only this run.
                        Console = string.Empty;
                        IsWorking = true;
                        Console += string.Format("{0}: {1}\n", PrintCostCalculator3d.Resources.Localization.Strings.Slicer, SlicerName.SlicerName);
                    });
                    foreach (Stl stl in StlFiles)
                    {
                        // The type is checked for each file. An execution type other than the two
                        // handled here skips the file with no log entry.
                        if (SlicerName?.ExecutionType == SlicerExecutionType.ExeWithCommandline)
                        {
                            // Launch multiple instance of the slicer
                            if (MultipleInstances)
                            {
                                using Process slicer = new()
                                {
                                    StartInfo = new()
                                    {
                                        FileName = SlicerName.InstallationPath,
                                        Arguments = string.IsNullOrEmpty(SlicerCommand) ? $"\"{stl.StlFilePath}\"" : SlicerCommand.Replace(outputFileName, $"\"{stl.StlFilePath}\""),
                                        UseShellExecute = false,
                                        RedirectStandardOutput = false,
                                        CreateNoWindow = false,
                                        ErrorDialog = true,
                                    }
                                };
                                slicer.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                                // Not waited for and its output not read. The using statement only
                                // releases the Process object after Start, and the started slicer
                                // keeps running.
                                slicer.Start();
                            }
                            else
                            {
                                // Each path is quoted and followed by a space. Two files a.stl and
                                // b.stl give "a.stl" "b.stl" with a trailing space.
                                sb.Append($"{string.Format("\"{0}\"", stl.StlFilePath)} ");
                            }
                        }
                        else if (SlicerName?.ExecutionType == SlicerExecutionType.ExeWithGui)
                        {
                            // This mode needs a command. An empty one stops the whole run at the
                            // first file; no process is started for that file or any later one.
                            if (string.IsNullOrEmpty(SlicerCommand))
                            {
                                await _dialogCoordinator.ShowMessageAsync(this, PrintCostCalculator3d.Resources.Localization.Strings.DialogCommandCannotBeEmptyOrMissingTheFilepathTagHeadline, PrintCostCalculator3d.Resources.Localization.Strings.DialogCommandCannotBeEmptyOrMissingTheFilepathTagContent);
                                _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                                {
                                    IsWorking = false;
                                });
                                return;
                            }
                            // Runs without a window and with standard output captured, so the
                            // output can be copied into Console.
                            Process slicer = new()
                            {
                                StartInfo = new()
                                {
                                    FileName = SlicerName.InstallationPath,
                                    Arguments = SlicerCommand.Replace(outputFileName, $"\"{stl.StlFilePath}\""),
                                    UseShellExecute = false,
                                    RedirectStandardOutput = true,
                                    CreateNoWindow = true,
                                    ErrorDialog = true,
                                }
                            };
                            slicer.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;

                            slicer.Start();
                            _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                            {
                                Console += $"{PrintCostCalculator3d.Resources.Localization.Strings.Command}: {slicer.StartInfo.Arguments}\n";
                            });
                            // Waits on a worker thread so the UI stays free. The wait's result is
                            // discarded, so the run goes on after 60000 ms whether or not the
                            // slicer has exited.
                            await Task.Run(() => slicer.WaitForExit(60000));
                            string output = await slicer.StandardOutput.ReadToEndAsync();
                            _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                            {
                                // Standard output is read only after the wait; a slicer still
                                // running delays the read until it closes the stream.
                                Console += $"{output}\n";
                            });
                            // Import file into project
                            if (ImportGcode)
                            {
                                // The import looks in the STL file's own folder, where the slicer
                                // output is expected.
                                string filename = Path.GetFileNameWithoutExtension(stl.StlFilePath);
                                string path = Path.GetDirectoryName(stl.StlFilePath);
                                _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                                {
                                    Console += $"{PrintCostCalculator3d.Resources.Localization.Strings.FileName}: {filename}\n";
                                    Console += $"{PrintCostCalculator3d.Resources.Localization.Strings.LabelCurrentPath} {path}\n";
                                });


                                // Lists every file in that folder with a G-code extension, checked
                                // case-insensitively, not only files made by this run. The same
                                // folder is scanned again for each STL in it.
                                var files = Directory
                                    .EnumerateFiles(path)
                                    .Where(f => (f.ToLower().EndsWith(".gcode")) || (f.ToLower().EndsWith(".gco")) || (f.ToLower().EndsWith(".g")))
                                    .ToList();
                                foreach (var f in files)
                                {
                                    // Find the files
                                    string nFilename = Path.GetFileName(f);
                                    // Built from the current pattern text for each file. An
                                    // invalid pattern throws here, and the catch block ends the
                                    // whole run.
                                    Regex r = new(OutputFileFormat);
                                    _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                                    {
                                        // Only the file name is tested against the pattern, not
                                        // the folder path.
                                        if (r.IsMatch(nFilename))
                                        {
                                            if (File.Exists(f))
                                            {
                                                // Add file to project
                                                if (!FilesForImport.Contains(f))
                                                {
                                                    FilesForImport.Add(f);
                                                }
                                                Console += $"{PrintCostCalculator3d.Resources.Localization.Strings.Import}: {f}\n";
                                            }
                                            else
                                            {
                                                Console += $"{PrintCostCalculator3d.Resources.Localization.Strings.Import}: {string.Format(PrintCostCalculator3d.Resources.Localization.Strings.FileDoesNotExistsFormated, f)}\n";
                                            }
                                        }
                                        else
                                        {
                                            Console += $"{PrintCostCalculator3d.Resources.Localization.Strings.Import}: {string.Format(PrintCostCalculator3d.Resources.Localization.Strings.FileNameDoesNotMatchRegexPatternFormated, f, OutputFileFormat)}\n";
                                        }
                                    });
                                }
                            }
                        }
                    }
                    // Runs after the loop. sb is filled only by command-line slicers in
                    // single-call mode, so the other modes never reach this.
                    if (MultipleInstances == false && sb.Length > 0)
                    {
                        Process slicerGuiSingle = new()
                        {
                            StartInfo = new()
                            {
                                FileName = SlicerName.InstallationPath,
                                Arguments = $"{SlicerCommand} {sb.ToString()}",
                                UseShellExecute = false,
                                RedirectStandardOutput = false,
                                CreateNoWindow = false,
                                ErrorDialog = true,
                            }
                        };
                        _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            Console += $"{PrintCostCalculator3d.Resources.Localization.Strings.Command}: {slicerGuiSingle.StartInfo.Arguments}\n";
                        });
                        // Unlike the per-file processes, which start minimized, this single call
                        // starts maximized.
                        slicerGuiSingle.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                        slicerGuiSingle.Start();
                    }

                    _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        IsWorking = false;
                    });
                }
                else
                {
                    // Reset before the message is shown, so the UI leaves its working state while
                    // the dialog is open.
                    _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        IsWorking = false;
                    });
                    await _dialogCoordinator.ShowMessageAsync(this, PrintCostCalculator3d.Resources.Localization.Strings.DialogSlicerApplicationNotFoundHeadline, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.DialogSlicerApplicationNotFoundFormatedContent, SlicerName.SlicerName, SlicerName.InstallationPath));
                }

            }
            catch (Exception exc)
            {
                _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsWorking = false;
                });
                LogHelper.LogErrorThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
            finally
            {
                // Runs on every exit, including the early return for an empty command.
                _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsWorking = false;
                });
            }
        }
        public ICommand AddNewSlicerCommandCommand => new RelayCommand(async (p) =>
        {
            await AddNewSlicerCommandAction();
        });
        /// <summary>
        /// Shows a nested dialog for entering a new preset. The save callback adds the entered
        /// values to Commands; the cancel callback only closes the dialog.
        /// </summary>
        private async Task AddNewSlicerCommandAction()
        {
            CustomDialog _dialog;
            try
            {
                _dialog = new CustomDialog
                {
                    Title = Strings.AddSlicerCommand
                };

                // Define the view model
                var viewModel = new NewSlicerCommandDialogViewModel(async (instance) =>
                {
                    // The dialog is hidden before the preset is added. The Add on the UI thread
                    // raises Commands_CollectionChanged, which saves the list and rebuilds the
                    // view.
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        Commands.Add(new()
                        {
                            Name = instance.Name,
                            Slicer = instance.Slicer,
                            Command = instance.SlicerCommand,
                            AutoAddFilePath = instance.AutoAddFilePath,
                            OutputFilePatternString = instance.OutputFileFormat,
                        });
                    });
                    LogHelper.LogInfoThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventAddedItemFormated, Slicers[^1].SlicerName));
                },
                (instance) =>
                {
                    // Cancel, etc...
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator, null);

                // The new view model is bound through DataContext, so the nested view works on its
                // own instance.
                _dialog.Content = new NewSlicerCommandDialogView()
                {
                    DataContext = viewModel
                };

                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        public ICommand ClearConsoleCommand => new RelayCommand((p) =>
        {
            ClearConsoleAction();
        });
        private void ClearConsoleAction()
        {
            try
            {
                // Clears only the log text; files already collected for import stay in the list.
                Console = string.Empty;
                LogHelper.LogInfoThreadSave(logger, PrintCostCalculator3d.Resources.Localization.Strings.EventFormCleared);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        public ICommand SelectedCommandChangedCommand => new RelayCommand((p) =>
        {
            SelectedCommandChangedAction(p);
        });
        /// <summary>
        /// Copies the command, the file-path flag and the output pattern from the chosen preset.
        /// Any argument that is not a preset, including null, leaves all three as they are.
        /// </summary>
        private void SelectedCommandChangedAction(object obj)
        {
            try
            {
                if (obj is not Slicer3dCommand cmd) return;
                SlicerCommand = cmd.Command;
                // Goes through the setter, so the preview is recomputed with the preset's flag.
                IncludeFilePathAutomatically = cmd.AutoAddFilePath;
                OutputFileFormat = cmd.OutputFilePatternString;
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        public ICommand SelectedSlicerChangedCommand => new RelayCommand((p) =>
        {
            SelectedSlicerChangedAction(p);
        });
        private void SelectedSlicerChangedAction(object obj)
        {
            try
            {
                // With no preset selected the command text becomes empty, and its setter
                // recomputes the preview.
                SlicerCommand = SelectedSlicerCommand?.Command ?? string.Empty;
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        public ICommand SaveSlicerCommandStringCommand => new RelayCommand(async (p) =>
        {
            await SaveSlicerCommandStringAction(p);
        });
        /// <summary>
        /// Saves the current command text as a preset. With a preset selected, the user can
        /// overwrite it or save the text under a new name. Saving under a name is refused when any
        /// preset already has the same command text.
        /// </summary>
        private async Task SaveSlicerCommandStringAction(object obj)
        {
            try
            {
                // Empty command text is never saved, and no dialog is shown.
                if (string.IsNullOrEmpty(SlicerCommand)) return;
                // Check for the selected one first
                if (SelectedSlicerCommand is not null)
                {
                    // Captured before the dialog is awaited, because the selection can change
                    // while the dialog is open.
                    var oldCMD = SelectedSlicerCommand;
                    var res = await _dialogCoordinator.ShowMessageAsync(this,
                        Strings.DialogOverwriteSlicerCommandOrSaveAsNewHeadline,
                        string.Format(Strings.DialogOverwriteSlicerCommandOrSaveAsNewFormatedContent, oldCMD.Name),
                        MessageDialogStyle.AffirmativeAndNegative,
                        new MetroDialogSettings()
                        {
                            AffirmativeButtonText = Strings.YesOverwrite,
                            NegativeButtonText = Strings.NoSaveAsNew
                        });
                    // Overwrite keeps the old name but takes the current text, flag, pattern and
                    // active slicer. Any other answer falls through to saving as new.
                    if (res == MessageDialogResult.Affirmative)
                    {
                        // Overwrite/ Delete the selected item
                        _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            // Removes the selected preset itself.
                            Commands.Remove(oldCMD);
                            // The Remove and the Add each raise Commands_CollectionChanged on the
                            // current collection, so the list is saved after each step.
                            Commands.Add(new()
                            {
                                Name = oldCMD.Name,
                                Command = this.SlicerCommand,
                                AutoAddFilePath = this.IncludeFilePathAutomatically,
                                OutputFilePatternString = this.OutputFileFormat,
                                Slicer = SlicerName,
                            });
                            // Copying into a new collection runs the Commands setter, which saves
                            // the list because loading is not in progress. The handler then has to
                            // be attached to the new instance.
                            Commands = new(Commands);
                            Commands.CollectionChanged += Commands_CollectionChanged;
                            CreateSlicerCommandViewInfos();
                            // Add appends, so the last item is the preset just written.
                            SelectedSlicerCommand = Commands[^1];
                        });
                        return;
                    }
                    string name = await _dialogCoordinator.ShowInputAsync(this, Strings.AddAndSaveSliceCommandToList, Strings.EnterANameForTheSlicerCommand);
                    // A cancelled input returns null, and an empty name is refused as well; in
                    // both cases nothing is saved.
                    if (string.IsNullOrEmpty(name)) return;
                    // Duplicates are found by command text alone across all slicers. A match is
                    // selected and reported, and nothing is added.
                    Slicer3dCommand command = Commands.FirstOrDefault((cmd) => cmd.Command == SlicerCommand);
                    if (command is null)
                    {
                        _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            // Captured here and used by the lookup below, which finds the preset
                            // just added by slicer and command text.
                            var slicer = SlicerName;
                            var commandString = SlicerCommand;
                            Commands.Add(new()
                            {
                                Command = this.SlicerCommand,
                                Slicer = SlicerName,
                                Name = name,
                                AutoAddFilePath = this.IncludeFilePathAutomatically,
                                OutputFilePatternString = this.OutputFileFormat,
                            });
                            Commands = new(Commands);
                            Commands.CollectionChanged += Commands_CollectionChanged;
                            CreateSlicerCommandViewInfos();
                            SelectedSlicerCommand = Commands.FirstOrDefault((scmd) => scmd.Slicer == slicer && scmd.Command == commandString);
                        });
                        await _dialogCoordinator.ShowMessageAsync(this,
                            Strings.DialogSlicerCommandSavedHeadline,
                            string.Format(Strings.DialogSlicerCommandSavedFormatContent, name));
                    }
                    else
                    {
                        SelectedSlicerCommand = command;
                        await _dialogCoordinator.ShowMessageAsync(this,
                            Strings.DialogSlicerCommandAlreadyExistsHeadline,
                            string.Format(Strings.DialogSlicerCommandAlreadyExistsFormatContent, SlicerCommand, command.Name));
                    }
                }
                else
                {
                    // Same flow as above for the case where no preset was selected, so there is no
                    // overwrite question.
                    string name = await _dialogCoordinator.ShowInputAsync(this, Strings.AddAndSaveSliceCommandToList, Strings.EnterANameForTheSlicerCommand);
                    if (string.IsNullOrEmpty(name)) return;
                    Slicer3dCommand command = Commands.FirstOrDefault((cmd) => cmd.Command == SlicerCommand);
                    if (command is null)
                    {
                        _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            var slicer = SlicerName;
                            var commandString = SlicerCommand;
                            Commands.Add(new()
                            {
                                Command = this.SlicerCommand,
                                Slicer = SlicerName,
                                Name = name,
                                AutoAddFilePath = this.IncludeFilePathAutomatically,
                                OutputFilePatternString = this.OutputFileFormat,
                            });
                            Commands = new(Commands);
                            Commands.CollectionChanged += Commands_CollectionChanged;
                            CreateSlicerCommandViewInfos();
                            SelectedSlicerCommand = Commands.FirstOrDefault((scmd) => scmd.Slicer == slicer && scmd.Command == commandString);
                        });
                        await _dialogCoordinator.ShowMessageAsync(this,
                            Strings.DialogSlicerCommandSavedHeadline,
                            string.Format(Strings.DialogSlicerCommandSavedFormatContent, name));
                    }
                    else
                    {
                        _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            // Selecting the existing preset also puts its command text into the
                            // editor.
                            SelectedSlicerCommand = command;
                        });
                        await _dialogCoordinator.ShowMessageAsync(this,
                            Strings.DialogSlicerCommandAlreadyExistsHeadline,
                            string.Format(Strings.DialogSlicerCommandAlreadyExistsFormatContent, SlicerCommand, command.Name));
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the preview from the executable's file name, the command and the optional token.
        /// Example: C:\Tools\slicer.exe, command -g and the flag true give slicer.exe -g
        /// [filepath]. A null SlicerName throws, and the preview becomes empty.
        /// </summary>
        void UpdateExecutionString()
        {
            try
            {
                ExecutionString = $"{Path.GetFileName(SlicerName.InstallationPath)} {SlicerCommand} {(IncludeFilePathAutomatically ? "[filepath]" : "")}";
            }
            catch (Exception exc)
            {
                ExecutionString = string.Empty;
                LogHelper.LogErrorThreadSave(logger, string.Format(PrintCostCalculator3d.Resources.Localization.Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Copies Commands into a new list so the view does not hold the live collection. It sorts
        /// and groups by each preset's SlicerName, then applies the active-slicer filter.
        /// </summary>
        void CreateSlicerCommandViewInfos()
        {
            CommandsView = new CollectionViewSource { Source = Commands.Select(m => m).ToList() }.View;
            CommandsView.SortDescriptions.Add(new SortDescription(nameof(Slicer3dCommand.SlicerName), ListSortDirection.Ascending));
            CommandsView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(Slicer3dCommand.SlicerName)));
            FilterModelView();
        }
        /// <summary>
        /// Refreshes the view, then sets a filter that keeps only presets whose slicer name equals
        /// the active slicer's name. Items that are not presets are dropped.
        /// </summary>
        void FilterModelView()
        {
            CommandsView.Refresh();
            var collectionView = CollectionViewSource.GetDefaultView(CommandsView);
            collectionView.Filter = o =>
            {
                if (o is not Slicer3dCommand content) return false;
                return content.Slicer.SlicerName == SlicerName.SlicerName;
            };
        }

        /// <summary>
        /// Loads the settings on a worker thread, then tells listeners about the license flag on
        /// the UI thread so the view reads the value copied in the constructor.
        /// </summary>
        public async Task OnDialogVisibleAsync()
        {
            await Task.Run(async () =>
            {
                // Load data
                await LoadDatabaseSettingsAction();
                _ = await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    OnPropertyChanged(nameof(IsLicenseValid));
                });
            });
        }
        public void OnViewHide()
        {


        }
        #endregion
    }
}
