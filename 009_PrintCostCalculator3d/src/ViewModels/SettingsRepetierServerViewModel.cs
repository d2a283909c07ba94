/*
 * Backs a WPF settings page for Repetier Server connections: it keeps a persisted list of server
 * clients, the connection fields for one ad-hoc server, and the printer chosen on that server.
 * Each persisted property writes itself to DatabaseHandler through its generated change hook, but
 * only while IsLoading is false, so values read back from the database are not written again.
 * OnViewVisibleAsync drives the usual sequence: load settings, hook Servers.CollectionChanged so
 * that adds and removes are saved, then check every listed server's online state in parallel. Add
 * and edit flows show a RepetierServerProNewServerDialog whose view model gets save and cancel
 * callbacks that close the dialog and update Servers. UI-bound state is changed through
 * DispatchManager.UpdateUIThreadSaveAsync whenever the work runs off the UI thread.
 */
using TelmeNia.API.Print3dServer.Event;
using TelmeNia.API.Repetier;
using TelmeNia.API.Repetier.Enum;
using TelmeNia.API.Repetier.Event;
using TelmeNia.API.Repetier.Models;
using TelmeNia.API.Repetier.Utils;
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.SimpleChildWindow;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Calculation.EconomicEfficiency;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.Views;
using PrintCostCalculator3d.Views.Chart;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EventManager = PrintCostCalculator3d.Models.EventLogger.EventManager;
using ObservableObject = CommunityToolkit.Mvvm.ComponentModel.ObservableObject;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class SettingsRepetierServerViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Used for every message box and metro dialog here, always with this view model as the
        /// dialog context.
        /// </summary>
        readonly IDialogCoordinator _dialogCoordinator;

        /// <summary>
        /// Replacing the whole collection is saved by OnServersChanged. Adding or removing items is
        /// saved by Servers_CollectionChanged, which is only attached after a database load.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<RepetierClient> servers = new();
        partial void OnServersChanged(ObservableCollection<RepetierClient> value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_Servers, value);
        }

        /// <summary>
        /// Single selection from the server list. The delete-selected and edit-selected commands
        /// can run only while it is non-null.
        /// </summary>
        [ObservableProperty]
        RepetierClient selectedServer;
        /// <summary>
        /// Multi-selection used by DeleteSelectedServersAction. It starts as an empty ArrayList, so
        /// the delete loop also works when nothing was ever bound.
        /// </summary>
        [ObservableProperty]
        IList selectedServersList = new ArrayList();

        /// <summary>
        /// Rebuilt from Address, API, Port and EnableSecureConnection by InitRepetierServerPro
        /// before each test send or printer query, so it always reflects the current field values
        /// rather than an entry of Servers.
        /// </summary>
        [ObservableProperty]
        RepetierClient repetierServerPro;

        [ObservableProperty]
        bool showRepetierServerFunctions = true;
        partial void OnShowRepetierServerFunctionsChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_ShowFunctions, value);
        }

        /// <summary>
        /// Path of the G-code file picked in BrowseFileAction and sent by SendTestFileAction. It is
        /// not persisted.
        /// </summary>
        [ObservableProperty]
        string testfile = string.Empty;

        [ObservableProperty]
        string address = string.Empty;
        partial void OnAddressChanged(string value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_Address, value);
        }

        [ObservableProperty]
        int port = GlobalStaticConfiguration.RepetierServerPro_DefaultPort;
        partial void OnPortChanged(int value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_Port, value);
        }

        [ObservableProperty]
        string aPI = string.Empty;
        partial void OnAPIChanged(string value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_API, value);
        }

        [ObservableProperty]
        string printerSlug = string.Empty;
        partial void OnPrinterSlugChanged(string value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_LastPrinterSlug, value);
        }

        [ObservableProperty]
        bool enableLogging = true;
        partial void OnEnableLoggingChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_EnableLogging, value);
        }

        /// <summary>
        /// Starts as false, but LoadDatabaseSettingsAction uses true as the fallback when the key
        /// is absent, so after a load with no stored value it becomes true.
        /// </summary>
        [ObservableProperty]
        bool enableSecureConnection = false;
        partial void OnEnableSecureConnectionChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_EnableSecureConnection, value);
        }


        /// <summary>
        /// Set to the first entry whenever LoadPrinterListAction receives a non-empty list.
        /// </summary>
        [ObservableProperty]
        RepetierPrinter selectedPrinter;
        [ObservableProperty]
        ObservableCollection<RepetierPrinter> printers = new();
        #endregion

        #region Constructor
        /// <summary>
        /// Only the dialog coordinator is stored here. All settings stay at their field
        /// initializers until LoadDatabaseSettingsAction runs.
        /// </summary>
        public SettingsRepetierServerViewModel(IDialogCoordinator instance)
        {
            _dialogCoordinator = instance;
        }
        #endregion

        #region Events
        /// <summary>
        /// Fires on Add, Remove and similar structural changes of Servers and saves the whole list
        /// each time. Editing a property of a contained client does not raise it, so the edit flows
        /// save explicitly.
        /// </summary>
        private void Servers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _ = DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.RepetierServerPro_Servers, Servers);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates a fresh client on every call, so the previous RepetierServerPro instance is
        /// dropped each time.
        /// </summary>
        private void InitRepetierServerPro()
        {
            RepetierServerPro = new RepetierClient(Address, API, Port, EnableSecureConnection);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Like the other commands, this getter returns a new RelayCommand on every access. The
        /// can-execute delegate always returns true.
        /// </summary>
        public ICommand LoadDatabaseSettingsCommand => new RelayCommand(async (p) =>
        {
            await LoadDatabaseSettingsAction();
        }
            , (p) => { return true; });

        /// <summary>
        /// Reads all Repetier settings in one dictionary query on a worker thread, then assigns
        /// them on the UI thread. IsBusyCounter is incremented first and decremented after the
        /// try/catch, so the busy indicator is released even when loading fails.
        /// </summary>
        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                // Raising the counter on the UI thread before Task.Run lets the view show its busy
                // state before the database query starts.
                await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter++, false);
                await Task.Run(async () =>
                {

                    // Load databse values
                    Dictionary<ApplicationSettingsKey, object> settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(
                    new()
                    {
                        ApplicationSettingsKey.RepetierServerPro_Servers,
                        ApplicationSettingsKey.RepetierServerPro_ShowFunctions,
                        ApplicationSettingsKey.RepetierServerPro_EnableLogging,
                        ApplicationSettingsKey.RepetierServerPro_EnableSecureConnection,
                        ApplicationSettingsKey.RepetierServerPro_LastPrinterSlug,
                        ApplicationSettingsKey.RepetierServerPro_API,
                        ApplicationSettingsKey.RepetierServerPro_Address,
                        ApplicationSettingsKey.RepetierServerPro_Port,
                    }
                    );

                    // Bound properties are assigned here rather than inside Task.Run because their
                    // change notifications reach WPF bindings.
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // IsLoading stays true while every persisted property is assigned so
                            // the On...Changed hooks skip writing back the values just read. If
                            // any assignment throws, the catch clears IsLoading.
                            IsLoading = true;
                            // A missing key yields an empty collection, so Servers is never null
                            // after a successful load. Each load replaces the collection and
                            // attaches the handler to the new instance only.
                            Servers = DatabaseHandler.GetSettingsObject<ObservableCollection<RepetierClient>>(settings, ApplicationSettingsKey.RepetierServerPro_Servers, new());
                            // The handler is attached after the assignment, so later adds and
                            // removes on this instance are saved.
                            Servers.CollectionChanged += Servers_CollectionChanged;

                            ShowRepetierServerFunctions = DatabaseHandler.GetSettingsObject<bool>(settings, ApplicationSettingsKey.RepetierServerPro_ShowFunctions, true);
                            EnableLogging = DatabaseHandler.GetSettingsObject<bool>(settings, ApplicationSettingsKey.RepetierServerPro_EnableLogging, true);
                            EnableSecureConnection = DatabaseHandler.GetSettingsObject<bool>(settings, ApplicationSettingsKey.RepetierServerPro_EnableSecureConnection, true);
                            // PrinterSlug, API and Address fall back to null, not to the empty
                            // string the fields start with, when their keys are absent.
                            PrinterSlug = DatabaseHandler.GetSettingsObject<string>(settings, ApplicationSettingsKey.RepetierServerPro_LastPrinterSlug, null);
                            API = DatabaseHandler.GetSettingsObject<string>(settings, ApplicationSettingsKey.RepetierServerPro_API, null);
                            Address = DatabaseHandler.GetSettingsObject<string>(settings, ApplicationSettingsKey.RepetierServerPro_Address, null);
                            // An absent port falls back to the same default as the field
                            // initializer.
                            Port = DatabaseHandler.GetSettingsObject<int>(settings, ApplicationSettingsKey.RepetierServerPro_Port, GlobalStaticConfiguration.RepetierServerPro_DefaultPort);
                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, nameof(SettingsRepetierServerViewModel));
                        }
                        catch (Exception exc)
                        {
                            IsLoading = false;
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                            _ = EventManager.Instance.LogError(exc);
                        }
                    }, false);
                });
            }
            catch (Exception ex)
            {
                // Reached when the settings query or the dispatch fails. Errors from the property
                // assignments themselves are handled by the inner catch and show no dialog.
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                _ = EventManager.Instance.LogError(ex);
                _ = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter--, false);
        }

        public ICommand BrowseFileCommand => new RelayCommand((p) =>
        {
            BrowseFileAction();
        }
            , (p) => { return true; });
        /// <summary>
        /// Uses the Windows Forms file dialog. Testfile is changed only when the user confirms with
        /// OK, so cancelling keeps the previous path.
        /// </summary>
        private void BrowseFileAction()
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new()
            {
                Filter = Resources.Localization.StaticStrings.FilterGCodeFile
            };
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Testfile = openFileDialog1.FileName;
            }
        }
        public ICommand SendTestFileCommand => new RelayCommand(async (p) =>
        {
            await SendTestFileAction();
        }
            , (p) => { return true; });
        /// <summary>
        /// Sends Testfile to the printer named by PrinterSlug on a client built from the current
        /// connection fields. The success or failure dialog depends only on the returned
        /// RepetierErrorCodes value being Ok.
        /// </summary>
        private async Task SendTestFileAction()
        {
            // With no file chosen, the failure dialog is shown with an empty file name and nothing
            // is sent.
            if (string.IsNullOrEmpty(Testfile))
            {
                _ = await _dialogCoordinator.ShowMessageAsync(this,
                    Strings.DialogGcodeFileSentFailedHeadline,
                        string.Format(Strings.DialogGcodeFileSentFailedFormatedContent, Testfile)
                    );
                return;
            }
            InitRepetierServerPro();
            // PrinterSlug may still be null here if it was never loaded or chosen. The call is not
            // wrapped in try/catch in this method.
            RepetierErrorCodes status = await RepetierServerPro.SendGcodeAsync(PrinterSlug, Testfile);
            if (status == RepetierErrorCodes.Ok)
                _ = await _dialogCoordinator.ShowMessageAsync(this, 
                    Strings.DialogGcodeFileSentSuccessfullyHeadline, 
                    string.Format(Strings.DialogGcodeFileSentSuccessfullyFormatedContent, Testfile)
                    );
            else
                _ = await _dialogCoordinator.ShowMessageAsync(this, 
                    Strings.DialogGcodeFileSentFailedHeadline, 
                    string.Format(Strings.DialogGcodeFileSentFailedFormatedContent, Testfile)
                    );

        }

        public ICommand SelectedPrinterChangedCommand => new RelayCommand((p) =>
        {
            SelectedPrinterChangedAction(p);
        });


        /// <summary>
        /// Parameters that are not a RepetierPrinter are ignored. A match sets PrinterSlug, which
        /// is persisted through OnPrinterSlugChanged.
        /// </summary>
        private void SelectedPrinterChangedAction(object p)
        {
            if (p is RepetierPrinter Printer)
            {
                PrinterSlug = Printer.Slug;
            }
        }

        public ICommand LoadPrinterListCommand => new RelayCommand(async (p) =>
        {
            await LoadPrinterListAction(p);
        }
            , (p) => { return true; });

        /// <summary>
        /// Connects with the current fields, checks reachability, and only when the server reports
        /// online fetches its printers. Otherwise it shows the offline dialog. Exceptions are
        /// logged without a dialog.
        /// </summary>
        private async Task LoadPrinterListAction(object p)
        {
            try
            {
                InitRepetierServerPro();
                // Every online check in this class passes the same 10000 argument.
                await RepetierServerPro.CheckOnlineAsync(10000);
                if (RepetierServerPro.IsOnline)
                {
                    ObservableCollection<RepetierPrinter> printers = await RepetierServerPro.GetPrintersAsync();
                    // Printers and the selection are bound, so they are replaced on the UI thread.
                    // The fetch itself ran on the caller's context.
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        Printers = printers;
                        // A null or empty result keeps SelectedPrinter and PrinterSlug unchanged.
                        // A non-empty one selects index 0 and saves its slug.
                        if (Printers?.Count > 0)
                        {
                            SelectedPrinter = Printers[0];
                            PrinterSlug = SelectedPrinter.Slug;
                        }
                    }, false);
                }
                else
                    _ = await _dialogCoordinator.ShowMessageAsync(this,
                        Strings.DialogRepetierServerProOfflineHeadline,
                        Strings.DialogRepetierServerProOfflineContent
                            );
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                _ = EventManager.Instance.LogError(exc);
            }
        }

        public ICommand AddServerToListCommand => new RelayCommand((p) =>
        {
            AddServerToListAction();
        });
        /// <summary>
        /// Adds a client built from the current Address, API, Port and security flag. Duplicates
        /// are not checked, and the add is saved through Servers_CollectionChanged once that
        /// handler is attached.
        /// </summary>
        private void AddServerToListAction()
        {
            try
            {
                RepetierClient newServer = new(Address, API, Port, EnableSecureConnection);
                Servers.Add(newServer);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                _ = EventManager.Instance.LogError(exc);
            }
        }

        public ICommand AddNewServerCommand => new RelayCommand(async (p) =>
        {
            await AddNewServerAction();
        });
        /// <summary>
        /// Shows an in-window metro dialog. The dialog view model receives two callbacks: save
        /// hides the dialog, converts the entered data to a RepetierClient and adds it to Servers,
        /// and cancel only hides it.
        /// </summary>
        private async Task AddNewServerAction()
        {
            try
            {
                CustomDialog _dialog = new()
                {
                    Title = Strings.NewServer,
                };
                // The callbacks capture _dialog, which is created first so they can hide the same
                // instance that is shown below.
                RepetierServerProNewServerDialogViewModel dataContext = new(async instance =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);

                    RepetierClient server = InstanceConverter.GetServerFromInstance(instance);
                    Servers.Add(server);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, server));
                }, instance =>
                {
                    // The hide task is discarded, so cancel returns before the dialog has finished
                    // closing.
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator);

                _dialog.Content = new RepetierServerProNewServerDialog
                {
                    DataContext = dataContext
                };

                _ = await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                _ = EventManager.Instance.LogError(exc);
                _ = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
        }

        public ICommand AddNewServerChildWindowCommand => new RelayCommand(async (p) =>
        {
            await AddNewServerChildWindowAction();
        });
        /// <summary>
        /// Same add flow as AddNewServerAction, but hosted in a modal SimpleChildWindow over the
        /// main window instead of a metro dialog.
        /// </summary>
        private async Task AddNewServerChildWindowAction()
        {
            try
            {
                // The close button and Escape are both disabled, so the save and cancel callbacks
                // are the only way this window closes.
                ChildWindow _childWindow = new()
                {
                    Title = Strings.NewServer,
                    AllowMove = true,
                    ShowCloseButton = false,
                    CloseByEscape = false,
                    IsModal = true,
                    OverlayBrush = new SolidColorBrush
                    {
                        Opacity = .7,
                        Color = (Color)Application.Current.Resources["MahApps.Colors.Gray2"],
                    },
                    Padding = new Thickness(50)
                };

                RepetierServerProNewServerDialogViewModel dataContext = new(instance =>
                {
                    _childWindow.Close();

                    RepetierClient server = InstanceConverter.GetServerFromInstance(instance);
                    Servers.Add(server);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventAddedItemFormated, server));
                }, instance =>
                {
                    _childWindow.Close();
                }, _dialogCoordinator);

                _childWindow.Content = new RepetierServerProNewServerDialog
                {
                    DataContext = dataContext
                };

                await ChildWindowManager.ShowChildWindowAsync(
                    window: Application.Current.MainWindow,
                    dialog: _childWindow,
                    fillBehavior: ChildWindowManager.OverlayFillBehavior.FullWindow);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                _ = EventManager.Instance.LogError(exc);
                _ = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
        }

        public ICommand DeleteSelectedServersCommand => new RelayCommand(async (p) =>
        {
            await DeleteSelectedServersAction();
        }
            , (p) => { return DeleteSelectedServerCommand_CanExecute(); });

        private bool DeleteSelectedServerCommand_CanExecute()
        {
            return SelectedServer != null;
        }
        /// <summary>
        /// After an affirmative confirmation, removes every RepetierClient found in
        /// SelectedServersList. Other item types are skipped. Each Remove raises CollectionChanged,
        /// so the list is saved once per removed server.
        /// </summary>
        private async Task DeleteSelectedServersAction()
        {
            try
            {
                MessageDialogResult messageResult = await _dialogCoordinator.ShowMessageAsync(this,
                    string.Format(Strings.DialogDeleteSelectionFormatedHeadline, Strings.Servers),
                    string.Format(Strings.DialogDeleteSelectionFormatedContent, Strings.Servers),
                    MessageDialogStyle.AffirmativeAndNegative);
                if (messageResult == MessageDialogResult.Affirmative)
                {
                    // Workaround for the missing Extented Datagrid/Listview "SelectedItems" Binding
                    IList collection = new ArrayList(SelectedServersList);
                    for (int i = 0; i < collection.Count; i++)
                    {
                        object item = collection[i];
                        if (item is RepetierClient server)
                        {
                            LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, server));
                            await DispatchManager.UpdateUIThreadSaveAsync(() => Servers.Remove(server), false);
                        }
                    }
                    // Only raises the property notification. OnServersChanged runs from the
                    // generated setter, so this line saves nothing itself.
                    OnPropertyChanged(nameof(Servers));
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                _ = EventManager.Instance.LogError(exc);
            }
        }

        public ICommand EditSelectedServerCommand => new RelayCommand(async (p) =>
        {
            await EditSelectedServerAction();
        }
            , (p) => { return EditSelectedServerCommand_CanExecute(); });

        private bool EditSelectedServerCommand_CanExecute()
        {
            return SelectedServer != null;
        }
        /// <summary>
        /// Edits the server that is selected at the moment the command runs. The reference is
        /// captured before the dialog opens, so later selection changes do not redirect the edit.
        /// </summary>
        private async Task EditSelectedServerAction()
        {
            try
            {
                RepetierClient server = SelectedServer;
                CustomDialog _dialog = new()
                {
                    Title = Strings.EditServer
                };
                // Unlike the add flow, the existing server is passed as the fourth argument to the
                // dialog view model.
                RepetierServerProNewServerDialogViewModel dataContext = new(async instance =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);

                    UpdateServerFromInstance(instance, server);
                    // An in-place edit raises no CollectionChanged, so the whole list is saved
                    // here explicitly.
                    await DatabaseHandler.Instance.SetSettingsAsync(ApplicationSettingsKey.RepetierServerPro_Servers, Servers);
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventEditedItemFormated, server, server));
                }, instance =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator, server);

                _dialog.Content = new RepetierServerProNewServerDialog
                {
                    DataContext = dataContext
                };

                _ = await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                _ = EventManager.Instance.LogError(exc);
            }
        }

        public ICommand DeleteServerCommand => new RelayCommand(async (p) =>
        {
            await DeleteServerAction(p);
        });
        /// <summary>
        /// Removes the server passed as the command parameter after confirmation. The confirmation
        /// reuses the material delete strings, and the removal is saved via
        /// Servers_CollectionChanged.
        /// </summary>
        private async Task DeleteServerAction(object parameter)
        {
            try
            {
                if (parameter is RepetierClient instance)
                {
                    MessageDialogResult messageResult = await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogDeleteMaterialHeadline, Strings.DialogDeleteMaterialContent, MessageDialogStyle.AffirmativeAndNegative);
                    if (messageResult == MessageDialogResult.Affirmative)
                    {
                        await DispatchManager.UpdateUIThreadSaveAsync(() => Servers.Remove(instance), false);
                        LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventDeletedItemFormated, instance.ToString()));
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                _ = EventManager.Instance.LogError(exc);
            }
        }

        public ICommand EditServerCommand => new RelayCommand(async (p) =>
        {
            await EditServerAction(p);
        });
        /// <summary>
        /// Same edit flow as EditSelectedServerAction, but it targets the command parameter. Any
        /// parameter that is not a RepetierClient makes it return without showing a dialog.
        /// </summary>
        private async Task EditServerAction(object parameter)
        {
            try
            {
                if (parameter is not RepetierClient server)
                {
                    return;
                }
                CustomDialog _dialog = new()
                {
                    Title = Strings.EditServer,
                };
                RepetierServerProNewServerDialogViewModel dataContext = new(async instance =>
                {
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);

                    UpdateServerFromInstance(instance, server);
                    await DatabaseHandler.Instance.SetSettingsAsync(ApplicationSettingsKey.RepetierServerPro_Servers, Servers);
                    // Both format arguments refer to the same object, because server is parameter
                    // after the pattern match.
                    LogHelper.LogInfoThreadSave(logger, string.Format(Strings.EventEditedItemFormated, server, (RepetierClient)parameter));
                }, instance =>
                {
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator, server);

                _dialog.Content = new RepetierServerProNewServerDialog
                {
                    DataContext = dataContext
                };

                _ = await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                _ = EventManager.Instance.LogError(exc);
            }
        }

        public ICommand RefreshServerCommand => new RelayCommand(async (p) =>
        {
            await RefreshServerAction(p);
        });
        /// <summary>
        /// Rechecks one server's online state. An empty Error handler is added before the check,
        /// and every call adds another one to the same client.
        /// </summary>
        private async Task RefreshServerAction(object parameter)
        {
            try
            {
                if (parameter is RepetierClient server)
                {
                    server.Error += (s, e) =>
                    {
                        return; // Disable messages here cause this method is called on app start too.
                    };
                    await server.CheckOnlineAsync(10000);
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                _ = EventManager.Instance.LogError(exc);
            }
        }

        public ICommand OpenServerCommand => new RelayCommand(async (p) =>
        {
            await OpenServerAction(p);
        });
        /// <summary>
        /// Opens server.FullWebAddress through ConfirmExternalUriHelper, which gets this view model
        /// and the dialog coordinator to show its own dialogs.
        /// </summary>
        private async Task OpenServerAction(object parameter)
        {
            try
            {
                if (parameter is not RepetierClient server)
                {
                    return;
                }
                // Open page in new tab (browser)
                _ = await ConfirmExternalUriHelper.OpenExternalUriAsync(server.FullWebAddress, this, _dialogCoordinator);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                _ = EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Applies the dialog's values through InstanceConverter.GetServerFromInstance(instance,
        /// server). Only when the returned client reports IsReady is an online check of server
        /// started on the thread pool.
        /// </summary>
        private void UpdateServerFromInstance(RepetierServerProNewServerDialogViewModel instance, RepetierClient server)
        {
            try
            {
                RepetierClient server2 = InstanceConverter.GetServerFromInstance(instance, server);
                if (server2.IsReady)
                {
                    // The check is not awaited, so the save and log steps in the edit callbacks
                    // run without waiting for it. Exceptions inside this task are not caught here.
                    _ = Task.Run(async () =>
                    {
                        await server.CheckOnlineAsync(10000);
                        OnPropertyChanged(nameof(server));
                    });
                }
                OnPropertyChanged(nameof(Servers));
            }
            catch (Exception exc)
            {
                // Passes Message before TargetSite to the dialog format string, unlike the other
                // catch blocks, which use the event format with TargetSite first.
                LogHelper.LogErrorFormatThreadSave(logger, Strings.DialogExceptionFormatedContent, exc.Message, exc.TargetSite);
            }
        }
        #endregion

        #region Commands Execution
        /// <summary>
        /// Starts one thread-pool check per server and waits for all of them. Each task catches and
        /// logs its own exceptions, so a single unreachable server does not fault the Task.WhenAll.
        /// An empty Servers list completes at once.
        /// </summary>
        public async Task CheckServersOnlineStateAsync()
        {
            List<Task> tasks = new();
            // Enumerates Servers as it is when the method starts. Changing the collection during
            // this loop would make the enumerator throw.
            foreach (RepetierClient server in Servers)
            {
                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        await server.CheckOnlineAsync(10000);
                        OnPropertyChanged(nameof(server));
                    }
                    catch (Exception exc)
                    {
                        LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                        _ = EventManager.Instance.LogError(exc);
                    }
                }));
            }
            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Order matters: settings are loaded first, so the online checks run against the freshly
        /// loaded Servers and not the previous or empty collection.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();
                // IsLicenseValid is notified on the UI thread so bindings that depend on it
                // re-read it each time the view becomes visible.
                await DispatchManager.UpdateUIThreadSaveAsync(() => OnPropertyChanged(nameof(IsLicenseValid)), false);

                await CheckServersOnlineStateAsync();
            });

        }

        /// <summary>
        /// Nothing is released or saved when the view is hidden. Settings are already written as
        /// each property changes.
        /// </summary>
        public void OnViewHide()
        {
        }
        #endregion
    }
}
