/*
 * Lets the user choose a settings backup file, check it with a password, and restore it into the
 * app's stored settings. SelectBackupFile reads the file into the shared backup field and tests it
 * with the entered password. The result sets FileSelected and BackupValid, which, together with
 * IsRestoring, decide whether the Restore command can run. Restore asks for confirmation, loads
 * the backup's values with that password, then saves the settings under the app's own encryption
 * values. Because of this, SelectBackupFile must run before Restore.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.SourceGeneration;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsRestorePageViewModel : AppViewModel
    {

        /// <summary>
        /// Written by SelectBackupFile and read by Restore. It stays null until a file has been
        /// parsed, and is also null when the file's JSON is the literal null.
        /// </summary>
        Dictionary<string, Tuple<object?, Type>>? backup;

        #region Constructor
        public SettingsRestorePageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider) { }
        #endregion

        #region Overrides

        /// <summary>
        /// Reloads the settings on the dispatcher only when the event carries
        /// UserDataChangedEventArgs. Any other EventArgs are ignored.
        /// </summary>
        private void Instance_UserDataChanged(object? sender, EventArgs e)
        {
            base.Instance_UserDataChanged(sender, e);
            DispatchManager.Instance.Dispatch(() =>
            {
                if (e is UserDataChangedEventArgs args)
                {
                    LoadSettings();
                }
            }, false);
        }

        #endregion

        #region Commands
        [RelayCommand]
        async Task SelectBackupFile()
        {
            try
            {
                // FileSelected is cleared before the picker opens. A pick that returns no file, or
                // a read or parse error, therefore leaves Restore disabled.
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    FileSelected = false;
                }, false);
                // When no FileResult comes back, the whole block is skipped and the selection
                // flags stay cleared.
                if (await FileHelper.OpenFileAsync(FilePicker.Default, Strings.SelectBackupFile) is FileResult file)
                {
                    // A backup holds the settings as name → (value, type); valid when the password opens every value.
                    backup = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Tuple<object?, Type>>>(await System.IO.File.ReadAllTextAsync(file.FullPath));
                    // A null backup short-circuits to invalid without trying the password.
                    bool valid = backup is not null && await SettingsApp.TryLoadSettingsAsync(backup, AppSourceGenerationContext.Default, Password);
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        SelectedFileName = file.FileName;
                        FileSelected = true;
                        BackupValid = valid;
                    }, false);
                }
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            // Placed after the try/catch so busy is reset on success, on an empty pick and on
            // error alike.
            await SetBusyAsync(false, Dispatcher);
        }

        [RelayCommand]
        void DeselectBackupFile()
        {
            try
            {
                // Only the selection is reset here. The backup field and BackupValid keep their
                // last values, but Restore stays disabled while FileSelected is false.
                SetBusy(true, Dispatcher);
                FileSelected = false;
                SelectedFileName = string.Empty;
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            SetBusy(false, Dispatcher);
        }

        /// <summary>
        /// All three must hold: a picked file, a backup the password opened, and no restore
        /// running. The IsRestoring check also blocks starting a second restore.
        /// </summary>
        bool RestoreCommand_CanExcecute()
            => FileSelected && BackupValid && !IsRestoring;

        [RelayCommand(CanExecute = nameof(RestoreCommand_CanExcecute))]
        async Task Restore()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Declining the dialog skips the restore, but the final reset block below still
                // runs.
                if (await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogWarningRestoreFromBackupHeadline, Strings.DialogWarningRestoreFromBackupContent, Strings.Restore, Strings.Cancel))
                {
                    await DispatchManager.Instance.DispatchAsync(() =>
                    {
                        IsRestoring = true;
                        Progress = 0;
                    }, false);
                    // Wait a little until the ui is reacting
                    await Task.Delay(50);
                    // The backup's password only reads its values; they are stored as the app stores its settings.
                    await SettingsApp.LoadSettingsAsync(backup!, AppSourceGenerationContext.Default, false, Password);
                    // Saving after the load makes the stored copy hold the restored values.
                    await SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
                }
                await Task.Delay(50);
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            // Runs after success, cancellation or error. Progress ends at 100, and clearing
            // IsRestoring re-evaluates the Restore command.
            DispatchManager.Instance.Dispatch(() =>
            {
                Progress = 100;
                IsRestoring = false;
                SetBusy(false);
            }, false);
        }

        void CheckPassword()
        {
            // Example: "abc" (3 characters) gives false, while "abcdefgh" (8 characters) gives
            // true.
            IsPasswordValid = !string.IsNullOrEmpty(Password) && Password.Length >= 8;
        }
        #endregion

        #region Methods

        public void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                SetBusy(true, Dispatcher);
                // Settings load only on the first appearance. IsStartUp is cleared below even if
                // loading threw.
                if (IsStartUp)
                {
                    LoadSettings();
                }
            }
            catch (Exception e)
            {
                EventManager.Instance.LogError(e);
            }
            DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            }, false);
        }

        #endregion

        #region OnProperty
        partial void OnPasswordChanged(string value)
        {
            CheckPassword();
        }
        #endregion

        #region ObservableProperties
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SelectBackupFileCommand))]
        bool isPasswordValid;

        /// <summary>
        /// FileSelected, BackupValid and IsRestoring each notify RestoreCommand, so its CanExecute
        /// is rechecked whenever any of them changes.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RestoreCommand))]
        public partial bool FileSelected { get; set; }

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(DeselectBackupFileCommand))]
        public partial string SelectedFileName { get; set; } = string.Empty;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RestoreCommand))]
        public partial bool BackupValid { get; set; }

        [ObservableProperty]
        public partial bool RestoreAll { get; set; } = true;

        [ObservableProperty]
        public partial bool RestorePrinters { get; set; } = true;

        [ObservableProperty]
        public partial bool RestoreSettings { get; set; } = true;

        [ObservableProperty]
        public partial string Password { get; set; } = string.Empty;

        [ObservableProperty]
        public partial int PasswordMinLength { get; set; } = 8;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RestoreCommand))]
        public partial bool IsRestoring { get; set; } = false;
        #endregion
    }
}
