/*
 * Backs the debugger settings page: file logging on or off, the log folder and an integer log
 * level, each mirrored from SettingsApp and saved as soon as it changes. LoadSettings fills the
 * properties while IsLoading is set, so the change handlers skip the write-back. It runs from the
 * constructor, and again on the dispatcher when the Firebase handler reports changed user data.
 * Both folder commands assign FileLoggingPath, so a picked folder and the default are saved the
 * same way. When the page is left, changed settings are pushed into the event logger's
 * configuration.
 */
using TelmeNia.Maui;
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsDebuggerPageViewModel : AppViewModel
    {
        #region Properties
        [ObservableProperty]
        public partial bool EnableFileLogging { get; set; } = true;
        /// <summary>
        /// Writes and saves only outside LoadSettings; during loading IsLoading is true and the
        /// value only updates the view.
        /// </summary>
        partial void OnEnableFileLoggingChanged(bool value)
        {
            if (!IsLoading)
            {
                SettingsApp.Debugger_EnableFileLogging = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Debugger_EnableFileLogging);
            }
        }

        [ObservableProperty]
        public partial string FileLoggingPath { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        partial void OnFileLoggingPathChanged(string value)
        {
            if (!IsLoading)
            {
                SettingsApp.Debugger_FileLoggingPath = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Debugger_FileLoggingPath);
            }
        }

        [ObservableProperty]
        public partial int LogLevel { get; set; }
        /// <summary>
        /// The level stays an int here and in SettingsApp; it is cast to the logging enum only in
        /// OnDisappearing.
        /// </summary>
        partial void OnLogLevelChanged(int value)
        {
            if (!IsLoading)
            {
                SettingsApp.Debugger_LogLevel = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Debugger_LogLevel);
            }
        }
        #endregion

        #region Constructor
        public SettingsDebuggerPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Models.Firebase.FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
            LoadSettings();

            RegisterMessages();
        }
        /// <summary>
        /// Detaches the handler that the constructor attached to the singleton's event.
        /// </summary>
        ~SettingsDebuggerPageViewModel()
        {
            Models.Firebase.FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
        }
        #endregion

        #region Commands
        void LoadSettings()
        {
            base.LoadSettings();
            // Set before the three assignments so their OnChanged handlers do not save the values
            // just read; reset afterwards so edits are saved again.
            IsLoading = true;
            EnableFileLogging = SettingsApp.Debugger_EnableFileLogging;
            FileLoggingPath = SettingsApp.Debugger_FileLoggingPath;
            LogLevel = SettingsApp.Debugger_LogLevel;
            IsLoading = false;
        }

        [RelayCommand]
        public async Task SelectLogFolder()
        {
            FolderPickerResult folderInfo = await SelectFolderAsync(FileLoggingPath);
            // Nothing changes if the picker returns null or no folder; a chosen path is assigned
            // through the dispatcher, which triggers the save.
            if (folderInfo?.Folder is { })
                await DispatchManager.Instance.DispatchAsync(() => FileLoggingPath = folderInfo.Folder.Path, false);
        }
        [RelayCommand]
        public void SetDefaultLogFolder()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // For a local application data folder X, this yields X, Logs, 3dPrintCostCalculator3
            // joined with the platform separator; the assignment is then saved like any other
            // edit.
            FileLoggingPath = Path.Combine(folderPath, "Logs", "3dPrintCostCalculator3");
        }
        #endregion

        #region Events
        new void Instance_UserDataChanged(object? sender, EventArgs e)
        {
            base.Instance_UserDataChanged(sender, e);
            // Reloads on the dispatcher only for UserDataChangedEventArgs, so other event args
            // leave the page values as they are.
            DispatchManager.Instance.Dispatch(() =>
            {
                if (e is UserDataChangedEventArgs dat)
                    LoadSettings();
            }, false);
        }
        #endregion

        #region Functions
        public void OnDisappearing()
        {
            // Applies the stored debugger values to the logger only when SettingsApp flags a
            // change, and does so before the base teardown.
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
