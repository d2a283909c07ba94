/*
 * View model for a modal page where the user turns cloud sync on or off and starts sync or reset
 * prompts. The enable switch is read from app settings on load and written back only when the user
 * changes it. Each command sets the busy state, shows a dialog through ShellNavigator and, when it
 * finishes, clears busy state and IsRefreshing on the UI dispatcher. IsRefreshing and
 * EnableCloudSync feed the commands' CanExecute checks, so the buttons enable and disable as those
 * flags change.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.NavigationManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.ViewModels.Modals
{
    public partial class AdjustCloudSyncModalPageViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// Any change re-queries CanExecute of all four sync commands, since each of them is
        /// blocked while a refresh runs.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand), nameof(ShowInitialPromptCommand), nameof(SyncFromCloudCommand), nameof(SyncToCloudCommand))]
        private bool isRefreshing;

        /// <summary>
        /// Refresh does not depend on this flag, so only the three sync commands are re-queried.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(ShowInitialPromptCommand), nameof(SyncFromCloudCommand), nameof(SyncToCloudCommand))]
        private bool enableCloudSync;
        partial void OnEnableCloudSyncChanged(bool value)
        {
            // LoadSettings sets EnableCloudSync while IsLoading is true, so copying the stored
            // value into the view model does not write it straight back.
            if(!IsLoading)
            {
                // Save the setting only when not loading
                SettingsApp.Cloud_EnableSync = value;
                // The lambda selects Cloud_EnableSync, the one setting that is saved here.
                SettingsApp.SaveSetting(setting => SettingsApp.Cloud_EnableSync);
            }
        }



        [ObservableProperty]
        private DateTime lastSyncDate = new DateTime(0);

        #endregion

        #region Constructor
        /// <summary>
        /// Settings are loaded before RegisterMessages runs.
        /// </summary>
        public AdjustCloudSyncModalPageViewModel(Microsoft.Maui.Dispatching.IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;

            LoadSettings();
            RegisterMessages();
        }
        #endregion

        #region Methods

        #region Settings
        /// <summary>
        /// Hides the base method but calls it first, then loads this page's own setting.
        /// </summary>
        void LoadSettings()
        {
            base.LoadSettings();
            // Suppresses the save in OnEnableCloudSyncChanged for the assignment below.
            IsLoading = true;

            // Load settings
            EnableCloudSync = SettingsApp.Cloud_EnableSync;


            IsLoading = false;
        }
        #endregion

        #region Commands

        // Save
        [RelayCommand]
        Task Save() => Back();

        // Refresh
        bool RefreshCommand_CanExcecute() => !IsRefreshing;
        /// <summary>
        /// Passes false to SyncFromCloud, so the overwrite dialog is skipped.
        /// </summary>
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        async Task Refresh()
        {
            try
            {
                // Refresh has no finally block. Busy state is cleared after the catch, so it is
                // cleared whether or not an exception was logged.
                await SetBusyAsync(true, Dispatcher);
                // Refresh the data
                await SyncFromCloud(false);
            }
            catch (Exception ex)
            {
                Models.EventLogger.EventManager.Instance.LogError(ex);
            }
            // This dispatch is awaited, so the command finishes only once busy state and
            // IsRefreshing have been reset.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        // Initial prompt
        bool ShowInitialPromptCommand_CanExecute() => !IsRefreshing && EnableCloudSync;
        [RelayCommand(CanExecute = nameof(ShowInitialPromptCommand_CanExecute))]
        async Task ShowInitialPrompt()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // An action sheet whose two buttons send settings to the cloud or fetch them from
                // it.
                string action = await ShellNavigator.Instance.DisplayActionSheetAsync(
                    title: $"{Strings.DialogNoteLoadOrSentSettingsCloudHeadline}\n{Strings.DialogNoteLoadOrSentSettingsCloudShortContent}",
                    destruction: null,
                    cancel: Strings.Cancel,
                    buttons: new string[]
                    {
                        Strings.SendToCloud,
                        Strings.FetchFromCloud
                    }
                );
                // An empty or null result (for example when the sheet is dismissed) skips the
                // action.
                if (!string.IsNullOrEmpty(action))
                {
                    // The result is matched against the same localized strings used as button
                    // texts. Any other text is logged as a warning.
                    if (action == Strings.SendToCloud)
                        await SyncToCloud();
                    else if (action == Strings.FetchFromCloud)
                        await SyncFromCloud(null);
                    else
                        EventManager.Instance.LogWarning(new AppWarningEvent
                        {
                            Message = $"Unkown result received: {action}",
                            SourceName = nameof(AdjustCloudSyncModalPageViewModel),
                        });
                }
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            finally
            {
                // Runs on the dispatcher because the UI binds to these properties. Clearing
                // IsRefreshing re-enables the commands.
                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(false);
                    IsRefreshing = false;
                });
            }
        }


        // Download data
        bool SyncFromCLoudCommand_CanExecute(object parameter) => !IsRefreshing && EnableCloudSync;
        [RelayCommand(CanExecute = nameof(SyncFromCLoudCommand_CanExecute))]
        async Task SyncFromCloud(object parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // A bool parameter is used as the overwrite choice. Refresh passes false and gets
                // no dialog, while ShowInitialPrompt passes null, so the user is asked to confirm.
                if (parameter is null || parameter is not bool doOverwrite)
                    doOverwrite = await ShellNavigator.Instance.DisplayAlertAsync(
                        title: Strings.DialogOverwriteCurrentSettingsWithCloudSettingsHeadline,
                        message: Strings.DialogOverwriteCurrentSettingsWithCloudSettingsContent,
                        accept: Strings.OK,
                        cancel: Strings.Cancel
                    );
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            finally
            {
                // Runs on every exit path, including after an exception is logged.
                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(false);
                    IsRefreshing = false;
                });
            }
        }

        // Upload Data 
        bool SyncToCLoudCommand_CanExecute() => !IsRefreshing && EnableCloudSync;
        [RelayCommand(CanExecute = nameof(SyncToCLoudCommand_CanExecute))]
        async Task SyncToCloud()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // The confirmation uses the headline string for both title and message.
                bool doOverwrite = await ShellNavigator.Instance.DisplayAlertAsync(
                    title: Strings.DialogOverwriteCloudSettingsWithLokalSettingsHeadline,
                    message: Strings.DialogOverwriteCloudSettingsWithLokalSettingsHeadline,
                    accept: Strings.OK,
                    cancel: Strings.Cancel
                );
                // Returning inside try still runs the finally block, so busy state is cleared.
                return;
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            finally
            {
                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(false);
                    IsRefreshing = false;
                });
            }
        }

        // Reset Cloud Settings
        [RelayCommand]
        async Task ResetCloudSettings()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // The accept button is labelled with the localized Delete text.
                bool doReset = await ShellNavigator.Instance.DisplayAlertAsync(
                    title: Strings.DialogResetCloudSettingsHeadline,
                    message: Strings.DialogResetCloudSettingsContent,
                    accept: Strings.Delete,
                    cancel: Strings.Cancel
                );
                // The finally block still runs after this return and resets busy state and
                // IsRefreshing.
                return;
            }
            catch (Exception ex)
            {
                EventManager.Instance.LogError(ex);
            }
            finally
            {
                DispatchManager.Instance.Dispatch(() =>
                {
                    SetBusy(false);
                    IsRefreshing = false;
                });
            }
        }
        #endregion Commands

        #region Page Handling
        /// <summary>The page's Loaded event: runs <see cref="OnAppearing"/>.</summary>
        public void Pages_Loaded(object? sender, EventArgs e)
        {
            // Starts OnAppearing on a background task without awaiting it. OnAppearing catches and
            // logs its own exceptions.
            _ = Task.Run(OnAppearing);
        }

        /// <summary>
        /// On appearances after start-up, settings are reloaded so the switch shows the stored
        /// value. IsStartUp is cleared on the dispatcher afterwards.
        /// </summary>
        public async Task OnAppearing()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // While IsStartUp is still set, the settings the constructor loaded are reused.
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
        #endregion
    }
}
