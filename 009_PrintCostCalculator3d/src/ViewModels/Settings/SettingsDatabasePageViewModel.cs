/*
 * Backs the database settings page: two observable properties mirror the database file name and
 * path stored in SettingsApp. Each change made outside loading is written to SettingsApp and saved
 * at once. The constructor subscribes to the Firebase handler's user-data event, loads the current
 * values and registers messages. The folder-picker command sends the chosen path through the same
 * property. When the page is left, the logger is reconfigured if any setting changed.
 */
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using PrintCostCalculator3d.Models.Settings;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsDatabasePageViewModel : AppViewModel
    {
        #region Properties

        [ObservableProperty]
        public partial string? DatabaseFilePath { get; set; } = string.Empty;
        /// <summary>
        /// Runs after every DatabaseFilePath change; while LoadSettings is copying stored values
        /// in, IsLoading is true and nothing is written, so reading settings never saves them back.
        /// </summary>
        partial void OnDatabaseFilePathChanged(string? value)
        {
            if (!IsLoading)
            {
                SettingsApp.Database_FilePath = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Database_FilePath);
            }
        }

        [ObservableProperty]
        public partial string DatabaseFileName { get; set; } = string.Empty;
        /// <summary>
        /// Follows the same rule as the path: only edits made outside loading reach SettingsApp and
        /// storage.
        /// </summary>
        partial void OnDatabaseFileNameChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Database_FileName = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Database_FileName);
            }
        }
        #endregion

        #region Constructor
        public SettingsDatabasePageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            // The finalizer removes this handler again.
            Models.Firebase.FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
            LoadSettings();

            RegisterMessages();
        }

        ~SettingsDatabasePageViewModel()
        {
            Models.Firebase.FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
        }
        #endregion

        #region Commands
        void LoadSettings()
        {
            base.LoadSettings();
            // Must be set before the assignments, because each one fires its OnChanged handler; it
            // is cleared afterwards so later edits are saved again.
            IsLoading = true;
            DatabaseFileName = SettingsApp.Database_FileName;
            DatabaseFilePath = SettingsApp.Database_FilePath;
            IsLoading = false;
        }

        [RelayCommand]
        public async Task SelectLogFolder()
        {
            FolderPickerResult folderInfo = await SelectFolderAsync(DatabaseFilePath);
            // A cancelled pick, or a result without a folder, leaves the path unchanged; otherwise
            // the assignment is dispatched and then saved through OnDatabaseFilePathChanged.
            if (folderInfo?.Folder is { })
                await DispatchManager.Instance.DispatchAsync(() => DatabaseFilePath = folderInfo.Folder.Path, false);
        }
        #endregion

        #region Events
        new void Instance_UserDataChanged(object? sender, EventArgs e)
        {
            base.Instance_UserDataChanged(sender, e);
            // The reload runs through the dispatcher, and only when the event carries
            // UserDataChangedEventArgs.
            DispatchManager.Instance.Dispatch(() =>
            {
                if (e is Models.Firebase.UserDataChangedEventArgs dat)
                    LoadSettings();
            }, false);
        }
        #endregion

        #region Functions
        public void OnDisappearing()
        {
            // Reconfigures only when SettingsApp reports changes; the int log level is cast to the
            // logging library's LogLevel enum.
            if (SettingsApp.SettingsChanged)
            {
                Models.EventLogger.EventManager.Instance.ConfigureLogger(
                    SettingsApp.Debugger_EnableFileLogging,
                    SettingsApp.Debugger_FileLoggingPath,
                    (TelmeNia.Logging.Enums.LogLevel)SettingsApp.Debugger_LogLevel);
            }
            base.OnDisappearing();
        }
        #endregion
    }
}
