/*
 * View model behind the app shell: it mirrors demo-mode and cloud-sync settings into bindable
 * state, turns platform connectivity changes into messenger messages, reacts to settings,
 * demo-mode, connectivity, app-state and route messages, and exposes commands that open pages and
 * dialogs. Settings are loaded first in the constructor and then the message handlers are
 * registered, so startup state exists before any message can change it. Every message handler logs
 * the message, then runs its On… method through the shared dispatch manager inside a try/catch.
 * The catch sends any failure to the event log instead of letting it reach the code that sent the
 * message.
 */
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Enums;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.Licensing.Interfaces;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Enums;
using CommunityToolkit.Mvvm;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Maui.Biometric;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Messages;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Views.Modals;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class AppShellViewModel : AppViewModel
    {
        #region Properties
        /// <summary>
        /// The toolkit generates the bindable EnableCloudSync property from this field, and
        /// LoadSettings fills it from SettingsApp.Cloud_EnableSync.
        /// </summary>
        [ObservableProperty]
        protected bool enableCloudSync;
        #endregion
        #region Constructor
        /// <summary>
        /// Only an unrecognised device is logged here; construction still finishes. The check
        /// passes if the idiom is phone or tablet, or the platform is WinUI or MacCatalyst. A
        /// desktop idiom on WinUI logs nothing, while an unknown idiom on Android logs a logic
        /// error.
        /// </summary>
        public AppShellViewModel(IDispatcher dispatcher, IServiceProvider provider, IAppUpdateManager updater)
            : base(dispatcher, provider, updater)
        {
            LoadSettings();
            RegisterMessages();

            if (DeviceInfo.Idiom != DeviceIdiom.Phone
                && DeviceInfo.Idiom != DeviceIdiom.Tablet
                && DeviceInfo.Platform != DevicePlatform.WinUI
                && DeviceInfo.Platform != DevicePlatform.MacCatalyst
                )
            {
                EventManager.Instance.LogError(new AppErrorEvent()
                {
                    Type = 99,
                    Level = ErrorLevel.Logic,
                    Message = string.Format(Strings.ErrorDeviceTypeNotRecognizedFormated, $"{DeviceInfo.Idiom}, DisplyInfo: {DeviceDisplay.MainDisplayInfo}"),
                });
            }
        }

        /// <summary>
        /// Each messenger registration is guarded by IsRegistered because WeakReferenceMessenger
        /// throws when the same recipient registers the same message type twice.
        /// </summary>
        private void RegisterMessages()
        {
            // Platform connectivity events come in here. Connectivity_ConnectivityChanged
            // rebroadcasts them as ConnectivityChangedMessage, and this object is registered for
            // that message below, so a change comes back to it through the messenger.
            Connectivity.ConnectivityChanged  += Connectivity_ConnectivityChanged;

            if (!WeakReferenceMessenger.Default.IsRegistered<SettingsChangedMessage>(this))
            {
                // In the handler, r is the recipient (this object) and m is the message; only
                // m.Value is passed on.
                WeakReferenceMessenger.Default.Register<SettingsChangedMessage>(
                    recipient: this,
                    handler: (r, m) =>
                    {
                        try
                        {
                            EventManager.Instance.LogEvent(new AppEvent()
                            {
                                SourceName = nameof(SettingsChangedMessage),
                                Message = $"WeakReferenceMessenger received from {r}: (message =>  {m})",
                            });
                            DispatchManager.Instance.Dispatch(() =>
                            {
                                OnSettingsChangedMessageReceived(m.Value);
                            });
                        }
                        catch (Exception exc)
                        {
                            EventManager.Instance.LogError(exc);
                        }
                    });
            }

            // The base view model has already registered its own demo-mode handler for this object;
            // the shell's, which also navigates, takes its place.
            WeakReferenceMessenger.Default.Unregister<DemoModeChangedMessage>(this);
            // Because of the Unregister call just above, this check is false here and the shell's
            // handler is always the one registered.
            if (!WeakReferenceMessenger.Default.IsRegistered<DemoModeChangedMessage>(this))
            {
                WeakReferenceMessenger.Default.Register<DemoModeChangedMessage>(
                    recipient: this,
                    handler: async (r, m) =>
                    {
                        try
                        {
                            EventManager.Instance.LogEvent(new AppEvent()
                            {
                                SourceName = nameof(DemoModeChangedMessage),
                                Message = $"WeakReferenceMessenger received from {r}: (message =>  {m})",
                            });
                            // The dispatched function returns the task from
                            // OnDemoModeChangedMessageReceived, so this await also waits for any
                            // navigation it starts.
                            await DispatchManager.Instance.DispatchAsync(() =>
                            {
                                return OnDemoModeChangedMessageReceived(m.Value);
                            });
                        }
                        catch (Exception exc)
                        {
                            EventManager.Instance.LogError(exc);
                        }
                    });
            }
            if (!WeakReferenceMessenger.Default.IsRegistered<ConnectivityChangedMessage>(this))
            {

                // This message is sent by Connectivity_ConnectivityChanged and may also come from
                // other senders of the same message type.
                WeakReferenceMessenger.Default.Register<ConnectivityChangedMessage>(
                    recipient: this,
                    handler: (r, m) =>
                    {
                        try
                        {
                            EventManager.Instance.LogEvent(new AppEvent()
                            {
                                SourceName = nameof(ConnectivityChangedMessage),
                                Message = $"WeakReferenceMessenger received from {r}: (message =>  {m})",
                            });
                            DispatchManager.Instance.Dispatch(() =>
                            {
                                OnConnectivityChangedMessageReceived(m.Value);
                            });
                        }
                        catch (Exception exc)
                        {
                            EventManager.Instance.LogError(exc);
                        }
                    });
            }
            if (!WeakReferenceMessenger.Default.IsRegistered<AppStateChangedMessage>(this))
            {
                // Async for the same reason as the demo-mode handler: the app-state handling
                // awaits a dispatched task.
                WeakReferenceMessenger.Default.Register<AppStateChangedMessage>(
                    recipient: this,
                    handler: async (r, m) =>
                    {
                        try
                        {
                            EventManager.Instance.LogEvent(new AppEvent()
                            {
                                SourceName = nameof(AppStateChangedMessage),
                                Message = $"WeakReferenceMessenger received from {r}: (message =>  {m})",
                            });
                            await DispatchManager.Instance.DispatchAsync(() =>
                            {
                                return OnAppStateChangedMessageReceived(m.Value);
                            });
                        }
                        catch (Exception exc)
                        {
                            EventManager.Instance.LogError(exc);
                        }
                    });
            }
            if (!WeakReferenceMessenger.Default.IsRegistered<ShellRouteChangedMessage>(this))
            {
                WeakReferenceMessenger.Default.Register<ShellRouteChangedMessage>(
                    recipient: this,
                    handler: (r, m) =>
                    {
                        try
                        {
                            EventManager.Instance.LogEvent(new AppEvent()
                            {
                                SourceName = nameof(ShellRouteChangedMessage),
                                Message = $"WeakReferenceMessenger received from {r}: (message =>  {m})",
                            });
                            DispatchManager.Instance.Dispatch(() =>
                            {
                                OnShellRouteChangedMessageReceived(m.Value);
                            });
                        }
                        catch (Exception exc)
                        {
                            EventManager.Instance.LogError(exc);
                        }
                    });
            }
        }

        /// <summary>
        /// This is a separate private method, not an override, so it has to call base.LoadSettings
        /// itself before copying the shell's own values. It runs from the constructor, on every
        /// settings message and on every page load.
        /// </summary>
        private void LoadSettings()
        {
            base.LoadSettings();

            // IsLoading is true only while the two settings values below are copied.
            IsLoading = true;

            IsDemoModeOn = SettingsApp.DemoMode_Enabled;
            EnableCloudSync = SettingsApp.Cloud_EnableSync;

            IsLoading = false;
        }
        /// <summary>
        /// The message is sent before the info log entry, so subscribers react even if building the
        /// log entry fails. Both steps share one catch.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object? sender, ConnectivityChangedEventArgs e)
        {
            try
            {
                // Inform viewmodels
                WeakReferenceMessenger.Default.Send(new ConnectivityChangedMessage(e));

                EventManager.Instance.LogInfo(new AppInfoEvent()
                {
                    SourceName = nameof(AppShellViewModel),
                    Message = $"App: Connectivity has changed => NetworkAccess: '{e.NetworkAccess}'!",
                });
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }

        /// <summary>
        /// The reload reads SettingsApp through LoadSettings, so the shell shows whatever the
        /// settings hold when the reload runs.
        /// </summary>
        public void OnSettingsChangedMessageReceived(SettingsApp settings)
        {
            try
            {
                LoadSettings();
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        private void OnConnectivityChangedMessageReceived(ConnectivityChangedEventArgs args)
        {
            try
            {
                // Null arguments are ignored, so WifiOn keeps its previous value.
                if (args is not null)
                {
                    // WifiOn is true only when WiFi is among the active profiles. For example,
                    // profiles {Cellular} give false and log the warning branch, and {WiFi,
                    // Cellular} give true and log the info branch.
                    WifiOn = args.ConnectionProfiles.Contains(ConnectionProfile.WiFi);
                    if(WifiOn)
                    {
                        EventManager.Instance.LogInfo(new AppInfoEvent()
                        {
                            Message = Strings.EventConnectivityChanged,
                            Args = args
                        });
                    }
                    else
                    {
                        EventManager.Instance.LogWarning(new AppWarningEvent()
                        {
                            Message = Strings.EventWifiTurnedOffCheckingIfConnectionIsStillValid,
                            Args = args
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        /// <summary>
        /// Only AppState.Ready does anything; all other states are ignored.
        /// </summary>
        public async Task OnAppStateChangedMessageReceived(AppState state)
        {
            try
            {
                switch (state)
                {
                    case AppState.Ready:
                        // The one-millisecond delay yields first, so IsStartingUp is cleared in a
                        // later continuation rather than synchronously inside the message
                        // handling.
                        await Task.Delay(1);
                        await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            IsStartingUp = false;
                        });
                        break;
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        /// <summary>
        /// The flag is updated on the dispatcher first, and the branch then reads the updated
        /// property.
        /// </summary>
        async Task OnDemoModeChangedMessageReceived(bool demoModeEnabled)
        {
            try
            {
                await DispatchManager.Instance.DispatchAsync(() =>
                {
                    IsDemoModeOn = demoModeEnabled;
                });
                // Only switching demo mode off navigates; switching it on changes the flag alone.
                if (!IsDemoModeOn)
                {
                    // Navigate to the loading page
                    await ShellNavigator.Instance.GoToRootAsync(nameof(PrintCostCalculator3d.Views.LoadingPage));
                }
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        void OnShellRouteChangedMessageReceived(string route)
        {
            try
            {
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
        }
        #endregion


        #region Commands

        /// <summary>
        /// Settings opens through the root-navigation call, while the page commands below use
        /// GoToAsync. Each route is the page's class name, so routes have to be registered under
        /// those names.
        /// </summary>
        [RelayCommand]
        Task<bool> ShowSettings()
            => ShellNavigator.Instance.GoToRootAsync(nameof(PrintCostCalculator3d.Views.SettingsPage));

        /// <summary>
        /// Opens the cloud-sync modal by its type name; the bound EnableCloudSync value is not
        /// changed here.
        /// </summary>
        [RelayCommand]
        Task<bool> ShowCloudSetup()
            => ShellNavigator.Instance.GoToAsync(nameof(AdjustCloudSyncModalPage));

        [RelayCommand]
        Task<bool> ShowPrivacy()
            => ShellNavigator.Instance.GoToAsync(nameof(PrintCostCalculator3d.Views.PrivacyPage));

        [RelayCommand]
        Task<bool> ShowAboutApp()
            => ShellNavigator.Instance.GoToAsync(nameof(PrintCostCalculator3d.Views.AboutPage));

        [RelayCommand]
        Task<bool> OpenHelpPage()
            => ShellNavigator.Instance.GoToAsync(nameof(PrintCostCalculator3d.Views.Settings.SettingsHelpPage));

        [RelayCommand]
        Task<bool> OpenShopPage()
             => ShellNavigator.Instance.GoToAsync(nameof(PrintCostCalculator3d.Views.Modals.InAppPurchaseStoreModalPage));

        [RelayCommand]
        Task<bool> ShowLicenseDetailsPage()
             => ShellNavigator.Instance.GoToAsync(nameof(PrintCostCalculator3d.Views.Modals.LicenseDetailsModalPage));

        /// <summary>
        /// Opens the page through OpenUri, which is inherited from the base view model.
        /// </summary>
        [RelayCommand]
        protected Task OpenGithubProjectPage()
            => OpenUri(@"https://code.example/project/3dPrintCostCalculatorApp");

        [RelayCommand]
        protected Task OpenAuthorPage()
            => OpenUri(@"https://author.example");

        /// <summary>
        /// The busy flag is set before the alert and cleared after the try/catch, so it is reset
        /// even when showing the alert throws.
        /// </summary>
        [RelayCommand]
        protected async Task RestorePurchases()
        {
            try
            {
                await SetBusyAsync(true);
                await ShellNavigator.Instance.DisplayAlertAsync(Strings.DialogFeatureNotAvailableYetHeadline, Strings.DialogFeatureNotAvailableYetContent, Strings.OK);
            }
            catch (Exception exc)
            {
                EventManager.Instance.LogError(exc);
            }
            await SetBusyAsync(false);
        }
        /// <summary>
        /// Shows a pre-release notice with a single Understood button and returns the alert's task
        /// for the command to await.
        /// </summary>
        [RelayCommand]
        Task ShowPreReleaseInfo()
            => ShellNavigator.Instance.DisplayAlertAsync(Strings.PreRelease, Strings.InfoPreReleaseVersion, Strings.Understood);
        #endregion

        #region Events

        /// <summary>
        /// Each page load queues a settings reload through the dispatch manager, which calls the
        /// private LoadSettings above and therefore also refreshes the base view model's settings.
        /// </summary>
        public void Pages_Loaded(object sender, EventArgs e)
        {
            DispatchManager.Instance.Dispatch(LoadSettings);
        }
        #endregion
    }
}
