/*
 * Exposes two event-logger settings, whether logging is on and how many events are kept, and keeps
 * them in step with the settings database. The load reads both keys on a background thread, then
 * assigns them on the UI thread with IsLoading set. The generated change hooks see that flag and
 * skip writing the loaded values back, so only later edits are saved. IsBusyCounter is raised
 * before each load and lowered after it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Database;
using PrintCostCalculator3d.Models.Dispatch;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class SettingsEventLoggerViewModel : ViewModelBase
    {
        private readonly IDialogCoordinator _dialogCoordinator;

        /// <summary>
        /// Defaults to true, the same value the load passes for this key.
        /// </summary>
        [ObservableProperty]
        private bool enableLogging = true;

        [ObservableProperty]
        private int storedEvents = 100;

        public SettingsEventLoggerViewModel(IDialogCoordinator instance)
        {
            _dialogCoordinator = instance;
        }

        #region Commands

        /// <summary>
        /// Each get builds a new RelayCommand that runs the same load.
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

        #endregion

        #region Methods

        private async Task LoadDatabaseSettingsAction()
        {
            try
            {
                // Matched by the decrement at the end, which runs after both a successful load and
                // a caught failure.
                await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter++, false);

                await Task.Run(async () =>
                {
                    // Both keys are read in a single call, off the UI thread.
                    var settings = await DatabaseHandler.Instance.GetSettingsDictionaryAsync(new List<ApplicationSettingsKey>()
                    {
                        ApplicationSettingsKey.EventLogger_EnableLogging,
                        ApplicationSettingsKey.EventLogger_AmountSavedLogs,
                    });

                    await DispatchManager.UpdateUIThreadSaveAsync(() =>
                    {
                        try
                        {
                            // While this is true, the assignments below do not trigger saves in
                            // OnEnableLoggingChanged or OnStoredEventsChanged.
                            IsLoading = true;

                            // Passes true and 100 here, the same values as the field defaults.
                            EnableLogging = DatabaseHandler.GetSettingsObject<bool>(settings,
                                ApplicationSettingsKey.EventLogger_EnableLogging, true);
                            StoredEvents = DatabaseHandler.GetSettingsObject<int>(settings,
                                ApplicationSettingsKey.EventLogger_AmountSavedLogs, 100);

                            IsLoading = false;

                            LogHelper.LogInfoFormatThreadSave(logger, Strings.EventPageRefreshedFormated,
                                nameof(SettingsEventLoggerViewModel));
                        }
                        catch (Exception ex)
                        {
                            // Cleared on failure too; otherwise every later edit would stop being
                            // saved.
                            IsLoading = false;
                            LogHelper.LogErrorThreadSave(logger,
                                string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                            EventManager.Instance.LogError(ex, false);
                        }
                    }, false);
                });
            }
            catch (Exception ex)
            {
                LogHelper.LogErrorThreadSave(logger,
                    string.Format(Strings.EventExceptionOccurredFormated, ex.TargetSite, ex.Message));
                EventManager.Instance.LogError(ex, false);

                // Only failures that reach this outer handler show a dialog; an error while
                // assigning values inside the UI delegate is only logged.
                await _dialogCoordinator.ShowMessageAsync(this,
                    Strings.DialogExceptionHeadline,
                    string.Format(Strings.DialogExceptionFormatedContent, ex.Message));
            }

            await DispatchManager.UpdateUIThreadSaveAsync(() => IsBusyCounter--, false);
        }

        /// <summary>
        /// Reloads the settings on a pool thread, then raises a change notice for IsLicenseValid on
        /// the UI thread.
        /// </summary>
        public async Task OnViewVisibleAsync()
        {
            await Task.Run(async () =>
            {
                await LoadDatabaseSettingsAction();

                await DispatchManager.UpdateUIThreadSaveAsync(() =>
                {
                    OnPropertyChanged(nameof(IsLicenseValid));
                }, false);
            });
        }

        public void OnViewHide()
        {
            return;
        }

        #endregion

        #region Property Updates

        partial void OnEnableLoggingChanged(bool value)
        {
            // Saves only changes made outside a load, so loading never writes the stored values
            // back.
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.EventLogger_EnableLogging, value, false);
        }

        partial void OnStoredEventsChanged(int value)
        {
            // Same guard as above, for the number of stored events.
            if (!IsLoading)
                DatabaseHandler.Instance.SetSettings(ApplicationSettingsKey.EventLogger_AmountSavedLogs, value, false);
        }

        #endregion
    }
}
