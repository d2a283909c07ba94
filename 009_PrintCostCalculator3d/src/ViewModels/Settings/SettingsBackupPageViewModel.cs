/*
 * Backs up the app's settings to a JSON file chosen through the platform file saver, and keeps the
 * backup options in sync with the static SettingsApp values. LoadSettings copies those values into
 * observable properties while IsLoading is true, so the generated change handlers skip writing
 * them back; outside loading, each handler stores its flag in SettingsApp and persists it. Backup
 * marshals busy state and progress (0, 25, 50, 75, 100) onto the UI thread through
 * DispatchManager, serializes the settings, asks for Android storage permissions, saves the file
 * and records LastBackup. A subscription to FirebaseHandler's UserDataChanged reloads the options
 * when user data changes.
 */
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Text.Json.Serialization;
using static PrintCostCalculator3d.Resources.Localization.Strings;
// Aliases: the static import of Strings also brings texts named Path and EventManager.
using Path = System.IO.Path;
using EventManager = PrintCostCalculator3d.Models.EventLogger.EventManager;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsBackupPageViewModel : AppViewModel
    {
        #region Properties
        /// <summary>
        /// Stays DateTime.MinValue until LoadSettings runs; a later assignment outside loading is
        /// saved by OnLastBackupChanged.
        /// </summary>
        [ObservableProperty]
        DateTime lastBackup = DateTime.MinValue;

        /// <summary>
        /// Passed to SettingsApp.ToDictionaryAsync when settings go into the backup; each change
        /// reruns CheckPassword. It is never persisted.
        /// </summary>
        [ObservableProperty]
        string password = string.Empty;

        [ObservableProperty]
        int passwordMinLength = 8;

        /// <summary>
        /// Set only by CheckPassword. It raises CanExecuteChanged for BackupCommand, but
        /// BackupCommand_CanExcecute itself reads only IsBackingUp.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(BackupCommand))]
        bool isPasswordValid = false;

        /// <summary>
        /// True while a Backup run is in progress, which disables BackupCommand; the finally block
        /// in Backup clears it on every exit path.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(BackupCommand))]
        bool isBackingUp = false;

        /// <summary>
        /// When true, Backup serializes the settings whatever BackupSettings holds.
        /// </summary>
        [ObservableProperty]
        bool fullBackup = true;

        [ObservableProperty]
        bool backupSettings = true;

        /// <summary>
        /// Like the other category flags, this one is stored back to SettingsApp by its change
        /// handler. Backup itself reads only FullBackup and BackupSettings.
        /// </summary>
        [ObservableProperty]
        bool backupPrinters = true;

        [ObservableProperty]
        bool backupMaterials = true;

        [ObservableProperty]
        bool backupMaterialTypes = true;

        [ObservableProperty]
        bool backupManufacturers = true;

        [ObservableProperty]
        bool backupCustomers = true;

        [ObservableProperty]
        bool backupCalculation = true;

        [ObservableProperty]
        bool backupWorksteps = true;

        [ObservableProperty]
        bool backupHourlyMachineRates = true;
        #endregion

        #region Constructor
        /// <summary>
        /// Subscribes before loading, so a user-data change raised after construction also reloads
        /// the options.
        /// </summary>
        public SettingsBackupPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
            LoadSettings();
        }

        /// <summary>
        /// Detaches from the singleton's event so the handler no longer runs for this instance.
        /// </summary>
        ~SettingsBackupPageViewModel()
        {
            FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs the base load first. IsLoading stays true while the SettingsApp values are copied,
        /// so each assignment's On...Changed handler returns early instead of re-saving the value
        /// it was just given; for example, setting LastBackup here does not call SaveSetting.
        /// </summary>
        void LoadSettings()
        {
            base.LoadSettings();
            IsLoading = true;
            LastBackup = SettingsApp.Backup_LastBackup;
            FullBackup = SettingsApp.Backup_FullBackup;
            BackupSettings = SettingsApp.Backup_Settings;
            BackupPrinters = SettingsApp.Backup_Printers;
            BackupMaterials = SettingsApp.Backup_Materials;
            BackupMaterialTypes = SettingsApp.Backup_MaterialTypes;
            BackupCustomers = SettingsApp.Backup_Customers;
            BackupCalculation = SettingsApp.Backup_Calculations;
            BackupManufacturers = SettingsApp.Backup_Manufacturers;
            BackupHourlyMachineRates = SettingsApp.Backup_HourlyMachineRates;
            BackupWorksteps = SettingsApp.Backup_Worksteps;
            IsLoading = false;
        }

        /// <summary>
        /// Lets the base class react first. The reload is posted to the dispatcher so the property
        /// updates happen on the UI thread, and it runs only for UserDataChangedEventArgs.
        /// </summary>
        void Instance_UserDataChanged(object? sender, EventArgs e)
        {
            base.Instance_UserDataChanged(sender, e);
            DispatchManager.Instance.Dispatch(() =>
            {
                if (e is UserDataChangedEventArgs ea)
                {
                    LoadSettings();
                }
            });
        }

        /// <summary>
        /// Depends only on IsBackingUp, so a second backup cannot start while one is running.
        /// </summary>
        bool BackupCommand_CanExcecute() => !IsBackingUp;

        /// <summary>
        /// Backup is exposed as BackupCommand. Every early return and every exception still passes
        /// through the finally block, which resets busy state and progress.
        /// </summary>
        [RelayCommand(CanExecute = nameof(BackupCommand_CanExcecute))]
        async Task Backup()
        {
            try
            {
                await Task.Delay(50);
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    // Busy flag and progress are bound UI state, so they are changed on the UI
                    // thread.
                    SetBusy();
                    IsBackingUp = true;
                    Progress = 0;
                });
                string jsonString = string.Empty;
                // Starts as a default instance and becomes a copy only when FullBackup or
                // BackupSettings is set.
                SettingsApp settingsObject = new();
                if (FullBackup)
                    settingsObject = SettingsApp.Copy();
                else if(BackupSettings)
                    settingsObject = SettingsApp.Copy();
                await Task.Delay(50);
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    Progress = 25;
                });
                // The settings are static members, which an instance does not serialize: the copy's
                // settings go in as name → (value, type), the form a restore reads back.
                jsonString = JsonConvert.SerializeObject(FullBackup || BackupSettings ? await SettingsApp.ToDictionaryAsync(null, Password) : settingsObject);
                await Task.Delay(50);
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    Progress = 50;
                });
                // Skips saving when the JSON matches a default SettingsApp. With FullBackup and
                // BackupSettings both false, settingsObject is new SettingsApp(), so both strings
                // are equal and no file or permission prompt follows.
                if (!string.IsNullOrEmpty(jsonString) && jsonString != JsonConvert.SerializeObject(new SettingsApp()))
                {
                    // Android only: write permission is checked first, then read permission. Each
                    // is requested if it is not granted, and a refusal shows an alert and ends the
                    // backup.
                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
                        if (status != PermissionStatus.Granted)
                        {
                            status = await Permissions.RequestAsync<Permissions.StorageWrite>();
                            if (status != PermissionStatus.Granted)
                            {
                                await ShellNavigator.Instance.DisplayAlertAsync(
                                    DialogPermissionNeededHeadline,
                                    string.Format(
                                        DialogPermissionNeededFormatContent,
                                        PermissionWriteStorage, PermissionWriteStorageReason),
                                    Strings.Close);
                                return;
                            }
                        }

                        status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                        if (status != PermissionStatus.Granted)
                        {
                            status = await Permissions.RequestAsync<Permissions.StorageRead>();
                            if (status != PermissionStatus.Granted)
                            {
                                await ShellNavigator.Instance.DisplayAlertAsync(
                                    DialogPermissionNeededHeadline,
                                    string.Format(
                                        DialogPermissionNeededFormatContent,
                                        PermissionWriteStorage, PermissionWriteStorageReason),
                                    Strings.Close);
                                return;
                            }
                        }
                    }


                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        Progress = 75;
                    });
                    // Local time formatted year_month_day_hour_minute_second, so names sort by
                    // time and differ for backups made in different seconds.
                    string fileName = $"{Strings.Backup}_{DateTime.Now:yyyy_MM_dd_HH_mm_ss}.json";
                    string fileDir = Path.Combine("Backups", fileName);

                    using MemoryStream ms = new(Encoding.UTF8.GetBytes(jsonString));
                    FileSaverResult fileInfo = await FileHelper.SaveFileAsync(
                                FileSaver.Default,
                                fileName,
                                ms,
                                "Backups");
                    // A cancelled or failed save leaves LastBackup unchanged.
                    if (!fileInfo.IsSuccessful)
                        return;

                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        // IsLoading is false here, so OnLastBackupChanged also persists the new
                        // timestamp.
                        LastBackup = DateTime.Now;
                        Progress = 100;
                    });
                    await Task.Delay(25);
                    // Returns true when the user picks ViewAndShare and false for Close.
                    bool share = await ShellNavigator.Instance.DisplayAlertAsync(
                                        DialogBackupFileCreatedSuccessfullyHeader,
                                        string.Format(DialogBackupFileCreatedSuccessfullyFormatedContent, fileName),
                                        ViewAndShare, Strings.Close);
                    // The saver can succeed without reporting a path, and then nothing is opened.
                    if (share && fileInfo.FilePath is not null)
                    {
                        OpenFileRequest request = new()
                        {
                            Title = OpenFile,
                            File = new ReadOnlyFile(fileInfo.FilePath, "application/json")
                        };
                        await FileHelper.ShowFileAsync(Launcher.Default, request);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the command completes normally.
                EventManager.Instance.LogError(ex);
            }
            finally
            {
                // Progress ends at 100 even after a failure or an early return.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(false);
                    Progress = 100;
                    IsBackingUp = false;
                });
            }
        }

        void CheckPassword()
        {
            // Valid means at least eight characters; an empty or null password is invalid.
            IsPasswordValid = !string.IsNullOrEmpty(Password) && Password.Length >= 8;
        }

        /// <summary>
        /// On the first appearance the constructor has already loaded the options, so only later
        /// appearances reload. IsStartUp and the busy state are reset on the UI thread even when
        /// the try block throws.
        /// </summary>
        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(dispatcher: Dispatcher);

                if (!IsStartUp)
                {
                    LoadSettings();
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            });
        }
        #endregion

        #region Events
        /// <summary>
        /// Every change handler below follows this pattern: outside loading, it writes the value to
        /// the matching SettingsApp member and saves only that member.
        /// </summary>
        partial void OnLastBackupChanged(DateTime value)
        {
            if (!IsLoading)
            {
                SettingsApp.Backup_LastBackup = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Backup_LastBackup);
            }
        }
        /// <summary>
        /// Only revalidates; the password stays in memory and is not saved.
        /// </summary>
        partial void OnPasswordChanged(string value)
        {
            CheckPassword();
        }
        /// <summary>
        /// Saved even while a backup runs, because only IsLoading gates the write.
        /// </summary>
        partial void OnFullBackupChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Backup_FullBackup = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Backup_FullBackup);
            }
        }
        partial void OnBackupSettingsChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Backup_Settings = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Backup_Settings);
            }
        }
        partial void OnBackupPrintersChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Backup_Printers = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Backup_Printers);
            }
        }
        partial void OnBackupMaterialsChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Backup_Materials = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Backup_Materials);
            }
        }
        partial void OnBackupMaterialTypesChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Backup_MaterialTypes = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Backup_MaterialTypes);
            }
        }
        partial void OnBackupManufacturersChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Backup_Manufacturers = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Backup_Manufacturers);
            }
        }
        partial void OnBackupCustomersChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Backup_Customers = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Backup_Customers);
            }
        }
        partial void OnBackupCalculationChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Backup_Calculations = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Backup_Calculations);
            }
        }
        partial void OnBackupWorkstepsChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Backup_Worksteps = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Backup_Worksteps);
            }
        }
        partial void OnBackupHourlyMachineRatesChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Backup_HourlyMachineRates = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Backup_HourlyMachineRates);
            }
        }
        #endregion
    }
}
