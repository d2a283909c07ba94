/*
 * Backs a settings page that loads window and tray options plus stored account credentials from
 * the local settings database, reads a remote configuration, and tries to sign in automatically.
 * It also offers login, logout and registration dialogs, copies data between the local database
 * and the cloud store in either direction, and saves a copy of the database file. Loading sets
 * IsLoading so that the generated property-change hooks at the end do not write freshly read
 * values back. Once IsLoading is false, each user edit of an option or a credential is saved at
 * once by those hooks. Progress and results are appended as timestamped lines to the Console text.
 */
using TelmeNia.Core.Utilities;
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dragablz;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.EventArgObjects;
using PrintCostCalculator3d.ExtensionMethods;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.Files;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using PrintCostCalculator3d.ViewModels.Firebase;
using PrintCostCalculator3d.Views;
using PrintCostCalculator3d.Views.Firebase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class SettingsFirebaseSyncDataViewModel : ViewModelBase
    {
        #region Private event handling

        /// <summary>
        /// MahApps dialog coordinator used for every message, login and custom dialog; each call
        /// passes this view model as the dialog context.
        /// </summary>
        private readonly IDialogCoordinator _dialogCoordinator;

        #endregion

        #region ObservableProperties

        /// <summary>
        /// Mirrors the remote configuration's migration flag; it stays false when no configuration
        /// could be read.
        /// </summary>
        [ObservableProperty]
        bool allowSync;
        /// <summary>
        /// Always assigned together with the inherited IsLoggedIn, so both flags agree after login,
        /// logout or failure.
        /// </summary>
        [ObservableProperty]
        bool loggedIn;
        /// <summary>
        /// Log text shown to the user; LogToConsole only ever appends to it.
        /// </summary>
        [ObservableProperty]
        string console = string.Empty;

        [ObservableProperty]
        bool minimizeInsteadOfTerminating;
        [ObservableProperty]
        bool minimizeToTrayInsteadOfTaskbar;
        [ObservableProperty]
        bool confirmClose;
        /// <summary>
        /// The initializer writes the backing field directly, so it does not run
        /// OnMultipleInstancesChanged. Loading later replaces it with the stored value, or false
        /// when none is stored.
        /// </summary>
        [ObservableProperty]
        bool multipleInstances = GlobalStaticConfiguration.Window_AllowMultipleInstances;
        [ObservableProperty]
        bool alwaysShowIconInTray;
        /// <summary>
        /// Stored sign-in name; when both it and Password are non-empty after loading, an automatic
        /// login is tried.
        /// </summary>
        [ObservableProperty]
        string username = string.Empty;
        [ObservableProperty]
        string password = string.Empty;
        #endregion
        #region Constructor

        /// <summary>
        /// Keeps the coordinator; no data is loaded until LoadDatabaseSettings runs, for example
        /// through OnViewVisibleAsync.
        /// </summary>
        public SettingsFirebaseSyncDataViewModel(IDialogCoordinator dialogCoordinator)
        {
            this._dialogCoordinator = dialogCoordinator;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Exposed as the generated LoadDatabaseSettingsCommand and also called directly by
        /// OnViewVisibleAsync.
        /// </summary>
        [RelayCommand]
        async Task LoadDatabaseSettings()
        {
            try
            {
                // The busy counter changes on the UI thread; the matching decrement after the
                // try/catch runs on success and on failure, so the count returns to its earlier
                // value.
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    IsBusyCounter++;
                });
                // Database and remote reads run on the thread pool; awaiting Task.Run rethrows
                // their exceptions into the outer catch.
                await Task.Run(async () =>
                {
                    #region Load Data
                    // All seven keys are read in one query; GetSettingsObject then picks each
                    // entry and uses the given default when a key is missing.
                    Dictionary<ApplicationSettingsKey, object> settings =
                        await DatabaseHandler.Instance.GetSettingsDictionaryAsync(new List<ApplicationSettingsKey>()
                        {
                            ApplicationSettingsKey.Window_MinimizeInsteadOfTerminating,
                            ApplicationSettingsKey.Window_MinimizeToTrayInsteadOfTaskbar,
                            ApplicationSettingsKey.Window_ConfirmClose,
                            ApplicationSettingsKey.Window_MultipleInstances,
                            ApplicationSettingsKey.TrayIcon_AlwaysShowIcon,
                            ApplicationSettingsKey.Firebase_Username,
                            ApplicationSettingsKey.Firebase_Password,
                        });
                    // Remote configuration is looked up under the key "Configuration"; a null
                    // result only leaves AllowSync false.
                    FirebaseRemoteConfig config = await FirebaseHandler.Instance.GetRemoteConfigAsync("Configuration");
                    #endregion
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // Must be set before any assignment below, otherwise each assignment
                            // would immediately write the same value back to the database through
                            // its Changed hook.
                            IsLoading = true;
                            #region Update UI
                            RemoteConfig = config;
                            AllowSync = RemoteConfig?.AllowMauiMigration ?? false;
                            MinimizeInsteadOfTerminating = DatabaseHandler.GetSettingsObject(
                                settings, ApplicationSettingsKey.Window_MinimizeInsteadOfTerminating, false);
                            MinimizeToTrayInsteadOfTaskbar = DatabaseHandler.GetSettingsObject(
                                settings, ApplicationSettingsKey.Window_MinimizeToTrayInsteadOfTaskbar, false);
                            ConfirmClose = DatabaseHandler.GetSettingsObject(
                                settings, ApplicationSettingsKey.Window_ConfirmClose, false);
                            MultipleInstances = DatabaseHandler.GetSettingsObject(
                                settings, ApplicationSettingsKey.Window_MultipleInstances, false);
                            AlwaysShowIconInTray = DatabaseHandler.GetSettingsObject(
                                settings, ApplicationSettingsKey.TrayIcon_AlwaysShowIcon, false);
                            // Missing credentials become null rather than empty, which the
                            // IsNullOrEmpty checks below treat the same way.
                            Username = DatabaseHandler.GetSettingsObject<string>(
                                settings, ApplicationSettingsKey.Firebase_Username, null);
                            Password = DatabaseHandler.GetSettingsObject<string>(
                                settings, ApplicationSettingsKey.Firebase_Password, null);
                            // Cleared on success here and in the catch, so later user edits are
                            // persisted again.
                            IsLoading = false;
                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated, "SettingsWindowViewModel");
                            #endregion
                        }
                        catch (Exception exc)
                        {
                            IsLoading = false;
                            // Errors while applying values are only logged; the automatic login
                            // below still runs.
                            LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                            Models.EventLogger.EventManager.Instance.LogError(exc);
                        }
                    });

                    // Runs after the UI update has been awaited, so Username and Password already
                    // hold the loaded values.
                    if (!string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password))
                    {
                        // A failed credential login falls back to an anonymous login using the
                        // same handlers. A null result from the credential call counts as failure.
                        bool success = await LoginFirebaseWithCredentialsAsync(Username, Password,
                        onSuccessAsync: OnLoginSuccessAsync,
                        onLoginFailedAsync: async () =>
                        {
                            await LoginFirebaseAnonymouslyAsync(OnLoginSuccessAsync, OnLoginFailedAsync);
                        }
                        ) is not null;
                        if (!success)
                        {
                            // Called in addition to whatever the failure callback already did.
                            await OnLoginFailedAsync();
                        }
                    }
                });
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                Models.EventLogger.EventManager.Instance.LogError(exc);
                // Only exceptions that escape the background work reach here; they are logged and
                // shown to the user in a dialog.
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogExceptionHeadline, string.Format(Strings.DialogExceptionFormatedContent, exc.Message));
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsBusyCounter--;
            });
        }

        /// <summary>
        /// Exposed as LoginCommand; it opens the MahApps login dialog and signs in with what the
        /// user enters.
        /// </summary>
        [RelayCommand]
        async Task Login()
        {
            try
            {
                LoginDialogData result = await _dialogCoordinator.ShowLoginAsync(this, Strings.Login, Strings.LoginToYourAccount,
                    new LoginDialogSettings()
                    {
                        AffirmativeButtonText = Strings.Login,
                        NegativeButtonVisibility = System.Windows.Visibility.Visible,
                        NegativeButtonText = Strings.Cancel
                    });
                // ShowLoginAsync returns null when the user cancels, so nothing else happens in
                // that case.
                if (result is not null)
                {
                    string user = result.Username;
                    string password = string.Empty;
                    password = result.Password;
                    // If either field is empty the command ends silently, without a message.
                    if (!string.IsNullOrEmpty(user)
                        && !string.IsNullOrEmpty(password))
                    {
                        var data = await LoginFirebaseWithCredentialsAsync(user, password, onSuccessAsync: OnLoginSuccessAsync, onLoginFailedAsync: OnLoginFailedAsync);
                        // On failure the credentials are not stored, so the previous ones remain
                        // in the database.
                        if (data is null)
                        {
                            await OnLoginFailedAsync();
                            return;
                        }
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            // Assigning through the properties runs OnUsernameChanged and
                            // OnPasswordChanged, which save the new credentials for the next
                            // automatic login.
                            Username = user;
                            Password = password;
                            LogToConsole($"Login to the account `{user}` was successfully. Id received: {CurrentUser?.User?.Uid}");
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
        }

        [RelayCommand]
        async Task Logout()
        {
            try
            {
                // Without a current user the command does nothing, not even clearing the fields.
                if (CurrentUser is not null)
                {
                    LogoutFirebase();
                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        IsLoggedIn = LoggedIn = false;
                        // Empty values are persisted through the Changed hooks, so the next load
                        // skips the automatic login.
                        Username = string.Empty;
                        Password = string.Empty;
                    });
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Exposed as RegisterCommand; it hosts a registration view in a MahApps custom dialog and
        /// wires its callbacks to this view model.
        /// </summary>
        [RelayCommand]
        async Task Register()
        {
            try
            {
                CustomDialog _dialog = new()
                {
                    Title = Strings.Register,
                };

                // The callbacks capture _dialog, so they can close the same dialog instance that
                // is shown below.
                FirebaseRegisterDialogViewModel viewModel = new(
                onRegisterAsync: async (instance) =>
                {
                    // The dialog is closed before the remote call, so a slow or failing
                    // registration no longer blocks the form.
                    await _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                    // The secure password is turned into a plain string for the remote call and
                    // again for storage below.
                    var response = await FirebaseHandler.Instance.RegisterWithEmailAndPasswordAsync(
                        instance.Email, SecureStringHelper.ConvertToString(instance.Password), instance.Name);
                    // A null response is handled like a failed login: the flags are cleared and
                    // the failure dialog appears.
                    if (response is null)
                    {
                        await OnLoginFailedAsync();
                    }
                    else
                    {
                        await OnLoginSuccessAsync();
                        await DispatchManager.UpdateUIThreadSaveAsync(() =>
                        {
                            // The registered email becomes the stored user name, so later loads
                            // sign in automatically with it.
                            Username = instance.Email;
                            Password = SecureStringHelper.ConvertToString(instance.Password);
                            LogToConsole($"Register and login to the account `{instance.Email}` was successfully. Id received: {CurrentUser?.User?.Uid}");
                        });

                    }
                },
                onCancelAsync: (instance) =>
                {
                    // The hide task is discarded, because this callback is synchronous.
                    _ = _dialogCoordinator.HideMetroDialogAsync(this, _dialog);
                }, _dialogCoordinator);
                // The view gets the registration view model as DataContext so its fields and
                // buttons bind to the callbacks above.
                _dialog.Content = new FirebaseRegisterDialogView()
                {
                    DataContext = viewModel
                };

                await _dialogCoordinator.ShowMetroDialogAsync(this, _dialog);
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                Models.EventLogger.EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// Exposed as SyncDataCommand; the command parameter chooses the direction. "local" pulls
        /// cloud data into the local database and "cloud" pushes local data up. Any other value, or
        /// a parameter that is not a string, only logs the closing message.
        /// </summary>
        [RelayCommand]
        async Task SyncData(object parameter)
        {
            try
            {
                // Set for the whole run and cleared after the try/catch, so it is reset even when
                // a step throws.
                IsSyncing = true;
                if (parameter is string target)
                {
                    LogToConsole($"Data sync started. Target is `{target}`.");
                    switch (target)
                    {
                        case "local":
                            #region Local
                            Dictionary<string, Tuple<object, Type>> nodes = await FirebaseHandler.Instance.GetAppSettingsDictionaryAsync("settings");
                            // User data is read below the "users" base path without loading
                            // images. When it is null, nothing is written locally, yet "Sync
                            // done." is still logged.
                            FirebaseUserData user = await FirebaseHandler.Instance.GetUserDataAsync<FirebaseUserData>(
                                callbackGetImages: null,
                                databaseBasePath: "users");
                            if (user is not null)
                            {
                                // Parents need to be saved first to avoid referential integration exceptions
                                // Manufacturers
                                if (user.Manufacturers?.Count > 0)
                                    await DatabaseHandler.Instance.SetManufacturersWithChildrenAsync(user.Manufacturers, true);
                                // Hourly machine rates
                                if (user.Hourlymachinerates?.Count > 0)
                                    await DatabaseHandler.Instance.SetHourlyMachineRatesWithChildrenAsync(user.Hourlymachinerates, true);
                                // MaterialTypes
                                if (user.Materialtypes?.Count > 0)
                                    await DatabaseHandler.Instance.SetMaterialTypesWithChildrenAsync(user.Materialtypes, true);
                                // Materials
                                if (user.Materials?.Count > 0)
                                    await DatabaseHandler.Instance.SetMaterialsWithChildrenAsync(user.Materials, true);
                                // Printers
                                if (user.Printers?.Count > 0)
                                    await DatabaseHandler.Instance.SetPrintersWithChildrenAsync(user.Printers, true);
                                // Files
                                if (user.Files?.Count > 0)
                                    await DatabaseHandler.Instance.SetFilesWithChildrenAsync(user.Files, true);
                                // Customers
                                if (user.Customers?.Count > 0)
                                    await DatabaseHandler.Instance.SetCustomersWithChildrenAsync(user.Customers, true);
                                // Calculations
                                if (user.Calculations?.Count > 0)
                                    await DatabaseHandler.Instance.SetCalculationsWithChildrenAsync(user.Calculations, true, true);
                            }
                            #endregion
                            break;
                        // Each local table is read with its children and pushed under its own node
                        // name, in the same parent-first order as the local branch, plus
                        // calculation profiles. An exception stops the remaining tables; tables
                        // pushed before it stay pushed.
                        case "cloud":
                            #region Cloud
                            // Manufacturers
                            List<Manufacturer> manufacturers = await DatabaseHandler.Instance.GetManufacturersWithChildrenAsync();
                            await FirebaseHandler.Instance.AddOrUpdateManufacturersAsync(manufacturers, "manufacturers");
                            LogToConsole($"Synced manufacturers. Count `{manufacturers.Count}`.");

                            // Hourly machine rates
                            List<HourlyMachineRate> hourlymachinerates = await DatabaseHandler.Instance.GetHourlyMachineRatesWithChildrenAsync();
                            await FirebaseHandler.Instance.AddOrUpdateHourlyMachineRatesAsync(hourlymachinerates, "hourlymachinerates");
                            LogToConsole($"Synced hourly machine rates. Count `{hourlymachinerates.Count}`.");

                            // Material Types
                            List<MaterialAdditions.Material3dType> material3DTypes = await DatabaseHandler.Instance.GetMaterialTypesWithChildrenAsync();
                            await FirebaseHandler.Instance.AddOrUpdateMaterialTypesAsync(material3DTypes, "materials_types");
                            LogToConsole($"Synced material types. Count `{material3DTypes.Count}`.");

                            // Materials
                            List<TelmeNia.Print3d.SQLite.Material3d> material3Ds = await DatabaseHandler.Instance.GetMaterialsWithChildrenAsync();
                            await FirebaseHandler.Instance.AddOrUpdateMaterialsAsync(material3Ds, "materials");
                            LogToConsole($"Synced materials. Count `{material3Ds.Count}`.");

                            // Printers
                            List<TelmeNia.Print3d.SQLite.Printer3d> printers = await DatabaseHandler.Instance.GetPrintersWithChildrenAsync();
                            await FirebaseHandler.Instance.AddOrUpdatePrintersAsync(printers, "printers");
                            LogToConsole($"Synced printers. Count `{printers.Count}`.");

                            // Files
                            List<TelmeNia.Print3d.SQLite.File3d> files = await DatabaseHandler.Instance.GetFilesWithChildrenAsync();
                            await FirebaseHandler.Instance.AddOrUpdateFilesAsync(files, "files");
                            LogToConsole($"Synced files. Count `{files.Count}`.");

                            // Customers
                            List<TelmeNia.Print3d.SQLite.Customer3d> customers = await DatabaseHandler.Instance.GetCustomersWithChildrenAsync();
                            await FirebaseHandler.Instance.AddOrUpdateCustomersAsync(customers, "customers");
                            LogToConsole($"Synced customers. Count `{customers.Count}`.");

                            // Calculations
                            List<TelmeNia.Print3d.SQLite.Calculation3d> calculations = await DatabaseHandler.Instance.GetCalculationsWithChildrenAsync();
                            await FirebaseHandler.Instance.AddOrUpdateCalculationsAsync(calculations, "calculations");
                            LogToConsole($"Synced calculations. Count `{calculations.Count}`.");

                            // CalculationProfiles
                            List<TelmeNia.Print3d.SQLite.Calculation3dProfile> calculationProfiles =
                                await DatabaseHandler.Instance.GetCalculationProfilesWithChildrenAsync();
                            await FirebaseHandler.Instance.AddOrUpdateCalculationProfilesAsync(calculationProfiles, "calculation_profiles");
                            LogToConsole($"Synced calculation profiles. Count `{calculationProfiles.Count}`.");
                            #endregion
                            break;
                    }
                }
                // Logged even when the target matched no case.
                LogToConsole("Sync done.");
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                Models.EventLogger.EventManager.Instance.LogError(exc);
                LogToConsole($"Exception while syncing data `{exc.Message}`.");
            }
            // Runs after both success and the catch path, so IsSyncing always returns to false.
            IsSyncing = false;
        }


        [RelayCommand]
        async Task BackupDatabase()
        {
            try
            {
                // Asks for a target path, offering the current data database file name; an empty
                // result means no path was chosen and nothing is copied.
                string developmentFolder = FileManager.SaveFile("Database file|*.db", DatabaseHandler.GetDatabaseFileName(DatabaseKind.Data));
                if (!string.IsNullOrEmpty(developmentFolder))
                {
                    // The third argument allows an existing file at the chosen path to be
                    // overwritten.
                    File.Copy(DatabaseHandler.GetDatabaseFilePath(DatabaseKind.Data), developmentFolder, true);

                    FileInfo info = new(developmentFolder);
                    // Only the folder is reported, taken from the chosen path.
                    LogToConsole($"Database successfully saved to `{info.DirectoryName}");
                    await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogBackupSucceededHeadline,
                        string.Format(Strings.DialogBackupSucceededFormatContent, info.DirectoryName));
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogErrorThreadSave(logger, string.Format(Strings.EventExceptionOccurredFormated, exc.TargetSite, exc.Message));
                Models.EventLogger.EventManager.Instance.LogError(exc);
                // Any failure in picking, copying or reporting ends here with a generic failure
                // dialog naming the database.
                await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogBackupFailedHeadline, string.Format(Strings.DialogBackupFailedFormatContent, Strings.Database));
                LogToConsole($"Database failed to be saved... Error: `{exc.Message}");
            }
        }

        [RelayCommand]
        void OpenDocumentation()
        {
            // Opens the documentation entry for the sync feature.
            Models.Documentation.DocumentationManager.OpenDocumentation(Models.Documentation.DocumentationIdentifier.FirebaseSync);
        }

        #endregion Commands

        #region Methods

        private void LogToConsole(string text)
        {
            // Every entry is prefixed with the local time in the default format and ends with a
            // newline, so entries stay one per line. Setting the property raises change
            // notification for the bound view.
            Console += $"{DateTime.Now}: {text}{Environment.NewLine}";
        }

        /// <summary>
        /// Refreshes user data with a null sender, then derives the logged-in flags from whether a
        /// current user now exists.
        /// </summary>
        private async Task OnLoginSuccessAsync()
        {
            Instance_UserDataChanged(null, new UserDataChangedEventArgs());
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsLoggedIn = LoggedIn = CurrentUser is not null;
            });
        }

        private async Task OnLoginFailedAsync()
        {
            // The null-conditional makes a null list compare unequal to zero, so only an existing
            // empty list is replaced by the default material types; for example null?.Count == 0
            // is false.
            if (AppData.MaterialTypes?.Count == 0)
            {
                AppData.MaterialTypes = GlobalStaticConfiguration.DefaultMaterialTypes;
            }
            await DispatchManager.UpdateUIThreadSaveAsync(() =>
            {
                IsLoggedIn = LoggedIn = false;
                LogToConsole("Login failed. Please try again.");
            });
            // Shown after the flags are cleared, so the page already reads as logged out while the
            // message is open.
            await _dialogCoordinator.ShowMessageAsync(this, Strings.DialogLoginFailedHeadline, Strings.DialogLoginFailedContent);
        }

        #endregion

        #region View

        /// <summary>
        /// Runs the whole load on the thread pool, then raises IsLicenseValid on the UI thread so
        /// bindings re-read it after loading.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettings();
                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    OnPropertyChanged(nameof(IsLicenseValid));
                });
            });
        }
        public void OnViewHide() { }

        #endregion

        #region Property Changed

        /// <summary>
        /// The toolkit calls this hook only after the value has actually changed. Each hook below
        /// saves its setting under the matching key unless a load is in progress.
        /// </summary>
        partial void OnMinimizeInsteadOfTerminatingChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Window_MinimizeInsteadOfTerminating, value);
        }

        partial void OnMinimizeToTrayInsteadOfTaskbarChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Window_MinimizeToTrayInsteadOfTaskbar, value);
        }

        partial void OnConfirmCloseChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Window_ConfirmClose, value);
        }
        /// <summary>
        /// Also skipped for the field initializer, because that does not go through the property
        /// setter.
        /// </summary>
        partial void OnMultipleInstancesChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Window_MultipleInstances, value);
        }
        partial void OnAlwaysShowIconInTrayChanged(bool value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.TrayIcon_AlwaysShowIcon, value);
        }

        /// <summary>
        /// Called for logins, registration, logout and manual edits alike, so the stored name
        /// always follows the property.
        /// </summary>
        partial void OnUsernameChanged(string value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Firebase_Username, value);
        }

        /// <summary>
        /// The value is saved under its key exactly as the property holds it.
        /// </summary>
        partial void OnPasswordChanged(string value)
        {
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.Firebase_Password, value);
        }

        #endregion
    }
}
