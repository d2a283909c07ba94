/*
 * Backs the cloud sync settings page, holding the sync switch, a refresh flag and a last-sync date
 * that the page binds to. The switch writes through to the stored app settings, while loading sets
 * IsLoading around the read so the stored value isn't saved straight back. Changes to user data
 * raise an event; its handler reloads the settings on the dispatcher. Each command sets the busy
 * state, shows a confirmation dialog or waits on a fetch, logs any exception and then clears busy
 * and IsRefreshing on the dispatcher. IsRefreshing, together with the switch, decides whether
 * Refresh and SyncFromCloud can run.
 */
using TelmeNia.Maui;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Views;
using System;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels.Settings
{
    public partial class SettingsCloudSyncPageViewModel : AppViewModel
    {
        #region Observe
        /// <summary>
        /// Each change re-checks CanExecute for Refresh and SyncFromCloud, so both are disabled
        /// while this is true.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
        [NotifyCanExecuteChangedFor(nameof(SyncFromCloudCommand))]
        public partial bool IsRefreshing { get; set; } = false;

        /// <summary>
        /// SyncFromCloud's CanExecute requires this to be true, so toggling it re-checks that
        /// command.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SyncFromCloudCommand))]
        public partial bool EnableCloudSync { get;set; }
        /// <summary>
        /// Generated hook that runs after the value changes; it persists the new value unless
        /// settings are being loaded.
        /// </summary>
        partial void OnEnableCloudSyncChanged(bool value)
        {
            // Without this guard, LoadSettings assigning the stored value would trigger a
            // redundant save of that same value.
            if (IsLoading.Equals(false))
            {
                SettingsApp.Cloud_EnableSync = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting((setting) => SettingsApp.Cloud_EnableSync);
            }
        }

        /// <summary>
        /// Zero ticks gives DateTime.MinValue until a real date is set.
        /// </summary>
        [ObservableProperty]
        public partial DateTime LastSyncDate { get;set; } = new(0);
        #endregion

        #region Constructor
        /// <summary>
        /// Subscribes to user-data changes on the shared instance before loading the current values
        /// and registering messages.
        /// </summary>
        public SettingsCloudSyncPageViewModel(Microsoft.Maui.Dispatching.IDispatcher? dispatcher, IServiceProvider? provider) : base(dispatcher, provider)
        {
            Dispatcher = dispatcher;
            Provider = provider;
            FirebaseHandler.Instance.UserDataChanged += Instance_UserDataChanged;
            LoadSettings();
            RegisterMessages();
        }

        /// <summary>
        /// Detaches the handler added in the constructor.
        /// </summary>
        ~SettingsCloudSyncPageViewModel()
        {
            FirebaseHandler.Instance.UserDataChanged -= Instance_UserDataChanged;
        }

        #endregion

        #region Functions
        /// <summary>
        /// Base settings load first; the local switch is then read with IsLoading true so
        /// OnEnableCloudSyncChanged skips saving.
        /// </summary>
        void LoadSettings()
        {
            base.LoadSettings();
            // Turn off saving
            IsLoading = true;
            
            EnableCloudSync = SettingsApp.Cloud_EnableSync;

            // Turn on saving
            IsLoading = false;
        }

        /// <summary>
        /// After the base handling, a reload is queued on the dispatcher, and it runs only when the
        /// arguments are UserDataChangedEventArgs; plain EventArgs cause no reload.
        /// </summary>
        private void Instance_UserDataChanged(object? sender, EventArgs e)
        {
            base.Instance_UserDataChanged(sender, e);
            TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
                if(e is UserDataChangedEventArgs eArgs)
                    LoadSettings();
            }, false);
        }
        #endregion

        #region Commands
        private bool RefreshCommand_CanExecute() => IsRefreshing.Equals(false);
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExecute))]
        async Task Refresh()
        {
            // Any exception from the busy call or the fetch is logged and swallowed, so the reset
            // below always runs.
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Fetch settings from the Cloud
                await FetchCloudSettingsAsync();

            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // This dispatch is awaited, so the command finishes only after busy and IsRefreshing
            // are cleared.
            await TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);

        }

        /// <summary>
        /// The parameter is ignored; only the refresh flag and the sync switch decide.
        /// </summary>
        bool SyncFromCLoudCommand_CanExecute(object? parameter) => IsRefreshing.Equals(false) && EnableCloudSync.Equals(true);
        [RelayCommand(CanExecute = nameof(SyncFromCLoudCommand_CanExecute))]
        async Task SyncFromCloud(object? parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                // Starts as accepted, so a caller that passes a bool proceeds without a dialog.
                bool action = true; ; // accept
                // A bool parameter of either value skips the confirmation; null or any other type
                // shows it.
                if(parameter is bool b)
                {
                    // Call from root library (Settings page), thus no user input here
                }
                else
                {
                    action = await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                        title: Strings.DialogOverwriteCurrentSettingsWithCloudSettingsHeadline,
                        message: Strings.DialogOverwriteCurrentSettingsWithCloudSettingsContent,
                        accept: Strings.OK, cancel: Strings.Cancel
                    );
                }
                
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            // Unlike Refresh, this dispatch is not awaited, so the command's task can complete
            // before busy is cleared.
            TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);
        }

        /// <summary>
        /// Has no CanExecute, so it stays enabled while refreshing.
        /// </summary>
        [RelayCommand]
        async Task SyncToCloud()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                    title: Strings.DialogOverwriteCloudSettingsWithLokalSettingsHeadline,
                    message: Strings.DialogOverwriteCloudSettingsWithLokalSettingsHeadline, 
                    accept: Strings.OK, cancel: Strings.Cancel
                );
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);
        }

        /// <summary>
        /// Same flow as SyncToCloud, with Delete as the accept button.
        /// </summary>
        [RelayCommand]
        async Task ResetCloudSettings()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                await TelmeNia.Shared.Core.NavigationManager.ShellNavigator.Instance.DisplayAlertAsync(
                    title: Strings.DialogResetCloudSettingsHeadline,
                    message: Strings.DialogResetCloudSettingsContent, 
                    accept: Strings.Delete, cancel: Strings.Cancel
                );
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            }, false);
        }
        #endregion

        #region Functions
        /// <summary>
        /// Waits 10 ms; any exception is logged here, so callers never see it.
        /// </summary>
        async Task FetchCloudSettingsAsync()
        {
            try
            {
                await Task.Delay(10);                
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// On the first call, while IsStartUp is true, the cloud settings are fetched; once the
        /// dispatched block clears IsStartUp, later calls only reload the local settings.
        /// </summary>
        public async Task OnAppearing()
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
                if(IsStartUp)
                    await FetchCloudSettingsAsync();
                else
                    LoadSettings();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            TelmeNia.Shared.Core.Dispatch.DispatchManager.Instance.Dispatch(() =>
            {
                IsStartUp = false;
                SetBusy(false);
            }, false);
        }
        #endregion
    }
}
