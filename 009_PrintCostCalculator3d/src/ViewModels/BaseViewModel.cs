/*
 * Shared page view model that mirrors stored app settings, license state, update status, language
 * and device capabilities into observable properties, and offers common navigation and utility
 * commands. Construction runs Initialize, which wires the localization and license managers, loads
 * settings, reads version info, registers messenger handlers and starts an asynchronous biometric
 * availability check. The property change hooks write user edits back to SettingsApp and persist
 * them, but only while IsLoading is false, so bulk loads are not written back to storage.
 * Messenger handlers and manager events apply their updates through DispatchManager.
 * OnDisappearing saves pending settings and broadcasts a change message to all registered
 * recipients.
 */
using TelmeNia.Maui;
using TelmeNia.Shared.Core;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.EventLogger;
using TelmeNia.Shared.Core.Events;
using TelmeNia.Shared.Core.Interfaces;
using TelmeNia.Shared.Core.Licensing;
using TelmeNia.Shared.Core.Licensing.Enums;
using TelmeNia.Shared.Core.Licensing.Events;
using TelmeNia.Shared.Core.Licensing.Interfaces;
using TelmeNia.Shared.Core.Localization;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Update;
using TelmeNia.Shared.Core.Utilities;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.Documentation;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Messages;
using PrintCostCalculator3d.Models.Settings;
using PrintCostCalculator3d.Models.Update;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.Utilities;
using Maui.Biometric;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PrintCostCalculator3d.ViewModels
{
    /// <summary>
    /// Base view model holding the state and commands shared by the app's pages.
    /// </summary>
    public partial class BaseViewModel : TelmeNia.Shared.Core.ViewModelBase
    {
        #region Properties

        #region General

        /// <summary>
        /// Drives the CanExecute of CheckForUpdatesCommand: while this is true the command is
        /// disabled, so a second check cannot start until the first one sets it back to false.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(CheckForUpdatesCommand))]
        bool isCheckingForUpdates;

        /// <summary>
        /// Gets or sets the string value.
        /// </summary>
        [ObservableProperty]
        string version = string.Empty;

        /// <summary>
        /// Gets or sets the string value.
        /// </summary>
        [ObservableProperty]
        string build = string.Empty;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool isAlpha = true;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool isBeta = true;

        [ObservableProperty]
        bool isOpenSource;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool isLightVersion = true;

        /// <summary>
        /// Gets or sets the bool value indicating whether the current device is running in tablet mode.
        /// </summary>
        [ObservableProperty]
        bool isTabletMode;

        /// <summary>
        /// Gets or sets the double value representing the current progress of an operation.
        /// </summary>
        [ObservableProperty]
        double progress;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool licenseActivationShown;

        /// <summary>
        /// Gets or sets the IAppUpdateManager value.
        /// </summary>
        [ObservableProperty]
        IAppUpdateManager updateManager;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool isUpdateAvailable;

        /// <summary>
        /// Gets or sets the Version value.
        /// </summary>
        [ObservableProperty]
        Version latestVersion;

        /// <summary>
        /// Gets or sets the ILicenseManager value.
        /// </summary>
        [ObservableProperty]
        ILicenseManager licenseManager;

        /// <summary>
        /// Gets or sets the ILocalizationManager value.
        /// </summary>
        [ObservableProperty]
        ILocalizationManager localizationManager;

        #endregion

        #region Flyout and tabs

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
#pragma warning disable CA1416 // Validate platform compatibility

        [ObservableProperty]
        bool keepFlyoutOpen;

#pragma warning restore CA1416

        /// <summary>
        /// Gets or sets the FlyoutBehavior value which determines how the flyout is shown.
        /// </summary>
        /// <remarks>
        /// The flyout can be shown with
        /// FlyoutBehavior.Flyout, FlyoutBehavior.Locked, or FlyoutBehavior.Disabled.
        /// </remarks>
        [ObservableProperty]
        FlyoutBehavior flyout = FlyoutBehavior.Flyout;

        #endregion

        #region Page visibility

        /// <summary>
        /// Gets or sets the bool value indicating whether the view is currently shown.
        /// </summary>
        [ObservableProperty]
        bool isViewShown;

        #endregion

        #region License things

        /// <summary>
        /// Gets or sets the bool value indicating whether the software usage agreement has been accepted.
        /// </summary>
        [ObservableProperty]
        bool acceptSoftwareUsageAgreement;

        /// <summary>
        /// Gets or sets the bool value indicating whether the pro upgrade has been purchased via in-app purchase.
        /// </summary>
#pragma warning disable CA1416 // Validate platform compatibility
        [ObservableProperty]
        bool proUpgradeInAppPurchased;
#pragma warning restore CA1416

        /// <summary>
        /// Gets or sets the string value.
        /// </summary>
        [ObservableProperty]
        string licenseKey = string.Empty;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool licenseValid;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool hasLicense;

        /// <summary>
        /// Gets or sets the LastLicenseCheck value.
        /// </summary>
        [ObservableProperty]
        DateTimeOffset lastLicenseCheck;

        #endregion

        #region Printer related

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool isConnecting;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool isListening;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool isListeningToWebsocket;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool closeWebSocketWhenLeaving;

        /// <summary>
        /// Gets or sets the string value.
        /// </summary>
        [ObservableProperty]
        string printerName = string.Empty;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool timerActive;

        #endregion

        #region Wifi

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool wifiOn;

        #endregion

        #region App

        /// <summary>
        /// Gets or sets the bool value indicating whether the application startup preparations have been completed.
        /// </summary>
        [ObservableProperty]
        bool isAppStartupCompleted;

        #endregion

        #region RestApi

        [ObservableProperty]
        bool hasRestApiError;

        #endregion

        #region DemoMode

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool isDemoModeOn;

        #endregion

        #region Miscellaneous

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool refreshOnAppearing = true;

        #endregion

        #region Wiki

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool showTitleInBar;

        /// <summary>
        /// Gets or sets the bool value.
        /// </summary>
        [ObservableProperty]
        bool showWikiUris = true;

        #endregion

        #region Ads        

        /// <summary>
        /// InterstitialCounter, AskForPersonalAdsConsent and ShowPersonalizedAds are persisted by
        /// change hooks further down; ShowPersonalizedAds is stored under a privacy key rather than
        /// an Ads_ key.
        /// </summary>
        [ObservableProperty]
        bool disableAds;

        /// <summary>
        /// Starts at 5 and is written to Ads_InterstitialCounter only by its change hook;
        /// LoadSettings does not read it back.
        /// </summary>
        [ObservableProperty]
        int interstitialCounter = 5;

        [ObservableProperty]
        bool askForPersonalAdsConsent = true;

        [ObservableProperty]
        bool showPersonalizedAds;

        [ObservableProperty]
        bool showBannerAdTop = true;

        /// <summary>
        /// Each ad unit id is picked per platform: iOS gets the _iOS field and every other platform
        /// gets the _Android one. The top and bottom banners share the same id.
        /// </summary>
        public string AdId_Banner => DeviceInfo.Platform == DevicePlatform.iOS ? _adId_Banner_iOS : _adId_Banner_Android;
        public string AdId_Banner_Bottom => DeviceInfo.Platform == DevicePlatform.iOS ? _adId_Banner_iOS : _adId_Banner_Android;
        public string AdId_Interstitial => DeviceInfo.Platform == DevicePlatform.iOS ? _adId_Interstitial_iOS : _adId_Interstitial_Android;

        /// <summary>
        /// Fixed ad unit identifiers read by the platform-switching properties above; they are not
        /// loaded from settings.
        /// </summary>
        readonly string _adId_Banner_Android = "ADMOB_BANNER_ANDROID_UNIT_ID";
        readonly string _adId_Banner_iOS = "ADMOB_BANNER_IOS_UNIT_ID";
        readonly string _adId_Interstitial_Android = "ADMOB_INTERSTITIAL_ANDROID_UNIT_ID";
        readonly string _adId_Interstitial_iOS = "ADMOB_INTERSTITIAL_IOS_UNIT_ID";

        #endregion

        #region Firebase

        /// <summary>
        /// Turning any of the four Accept flags off forces EnableFirebase to false. Becoming a
        /// light version or losing HasLicense does the same, so Firebase stays off without full
        /// consent and a license.
        /// </summary>
        [ObservableProperty]
        bool enableFirebase;

        [ObservableProperty]
        bool acceptFirebaseTermsOfService;

        [ObservableProperty]
        bool acceptFirebaseDataProcessing;

        [ObservableProperty]
        bool acceptFirebaseRealtimeDatabase;

        [ObservableProperty]
        bool acceptFirebaseDisclaimer;

        [ObservableProperty]
        bool isLoggedIn;

        #endregion

        #region Darkmode

        /// <summary>
        /// Theme state. Changes made outside LoadSettings are persisted to SettingsApp and applied
        /// at once through ThemeManager.
        /// </summary>
        [ObservableProperty]
        bool deviceDefault;

        [ObservableProperty]
        bool darkmode = false;

        [ObservableProperty]
        string hexCode = string.Empty;

        #endregion

        #region CultureName

        /// <summary>
        /// Rebuilt on every LoadSettings as a new collection filled from
        /// LocalizationManager.Languages, or left empty when no manager or list exists.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<LocalizationInfo> languages = [];

        [ObservableProperty]
        bool restartRequired;

        /// <summary>
        /// Holds this default only until LoadSettings overwrites it with Localization_CultureCode;
        /// the language hooks then keep it aligned with CurrentLanguage.
        /// </summary>
        [ObservableProperty]
        string cultureCode = "en-US";

        /// <summary>
        /// Null when no entry in Languages matches the manager's current code, for example when
        /// there is no manager and no language has the code en-US.
        /// </summary>
        [ObservableProperty]
        LocalizationInfo currentLanguage;

        #endregion

        #region Privacy

        /// <summary>
        /// Gets or sets the bool value indicating whether the privacy policy has been accepted.
        /// </summary>
        [ObservableProperty]
        bool acceptPrivacyPolicy;

        /// <summary>
        /// Gets or sets the bool value indicating whether the crash analytics has been accepted.
        /// </summary>
        [ObservableProperty]
        bool allowCrashAnalytics;

        /// <summary>
        /// Gets or sets the bool value indicating whether the analytics data has been accepted.
        /// </summary>
        [ObservableProperty]
        bool allowAnalyticsData;

        #endregion

        #region Security (Biometric auth)

        /// <summary>
        /// Starts true and is replaced by the result of the availability check that Initialize
        /// dispatches, so it can briefly read true on a device without biometrics.
        /// </summary>
        [ObservableProperty]
        bool biometricAuthSupported = true;

        /// <summary>
        /// When true, OnDisappearing clears BiometricAuthed, so a page has to authenticate again
        /// after it has been left.
        /// </summary>
        [ObservableProperty]
        bool resetBiometricAuthOnPageLeave = true;

        [ObservableProperty]
        bool biometricAuthed;

        #endregion

        #region Documentation

        /// <summary>
        /// Gets or sets the bool value indicating whether to show the tooltips in the app.
        /// </summary>
        [ObservableProperty]
        bool showDocumentationTooltips = true;

        #endregion

        #region License check

        /// <summary>
        /// Static, so the flag is shared by all view model instances; CheckLicense returns at once
        /// while it is set.
        /// </summary>
        public static bool IsCheckingLicense { get; set; } = false;

        #endregion

        #endregion

        #region Collections

        #region CloudSync       

        /// <summary>
        /// Static stack shared by every instance: AddToSyncList pushes settings selectors onto it,
        /// each one once, and OnDisappearing empties it.
        /// </summary>
        public static Stack<Expression<Func<SettingsApp, object>>> Firebase_SyncExpressions { get; } = [];

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Runs without an update manager, so CheckForUpdates returns false and no update events
        /// are handled.
        /// </summary>
        public BaseViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
        {
            Initialize();
        }

        /// <summary>
        /// Initialize runs before UpdateManager is assigned. Removing each handler before adding it
        /// keeps a single subscription per event.
        /// </summary>
        public BaseViewModel(IDispatcher dispatcher, IServiceProvider provider, IAppUpdateManager updater) : base(dispatcher, provider)
        {
            Initialize();

            UpdateManager = updater;

            if (UpdateManager != null)
            {
                UpdateManager.UpdateAvailable -= UpdateManager_UpdateAvailable;
                UpdateManager.UpdateAvailable += UpdateManager_UpdateAvailable;

                UpdateManager.NoUpdateAvailable -= UpdateManager_NoUpdateAvailable;
                UpdateManager.NoUpdateAvailable += UpdateManager_NoUpdateAvailable;
            }
        }

        /// <summary>
        /// Order matters. The localization manager must exist before LoadSettings builds Languages
        /// and picks CurrentLanguage. The license manager is resolved after that, and its current
        /// license then decides LicenseKey, LicenseValid and IsLightVersion.
        /// </summary>
        internal void Initialize()
        {
            InitializeLocalizeManager();

            LoadSettings();

            UpdateVersionBuild();

            // Register messages
            RegisterMessages();

            InitializeLicenseServer();

            // IsLightVersion is the inverse of validity: a stored license with IsValid false
            // leaves the app in light mode.
            if (LicenseManager?.CurrentLicense != null)
            {
                LicenseKey = LicenseManager.CurrentLicense.License;
                LicenseValid = LicenseManager.CurrentLicense.IsValid;
                IsLightVersion = !LicenseValid;
            }

            // Dispatched without awaiting, so the constructor returns before
            // BiometricAuthSupported holds its final value.
            _ = DispatchManager.Instance.Dispatch(async () =>
               {
                   BiometricAuthSupported = await CheckBiometricAuthAvailableAsync();
               });
        }
        #endregion
        /// <summary>
        /// Takes the first registered ILicenseManager and subscribes to LicenseChanged. In the
        /// expression below, the negation of a null IsValid stays null and ?? turns it into true.
        /// So a missing license or manager means light version, and only a valid license gives
        /// false. IsLoading is raised around the work so the change hooks do not persist anything.
        /// </summary>
        protected void InitializeLicenseServer()
        {
            IsLoading = true;
            LicenseManager = Provider?.GetServices<ILicenseManager>().First();
            if (LicenseManager != null)
            {
                LicenseManager.LicenseChanged += LicenseManager_LicenseChanged;

                IsLightVersion = !LicenseManager?.CurrentLicense?.IsValid ?? true;
            }
            else IsLightVersion = true; // No license manager, so we can't be sure if the user has bought the app...
            IsLoading = false;
        }

        /// <summary>
        /// Resolves the first ILocalizationManager, listens for its LanguageChanged event and takes
        /// over its CurrentLanguage; without a provider the language stays unset.
        /// </summary>
        protected void InitializeLocalizeManager()
        {
            IsLoading = true;
            LocalizationManager = Provider?.GetServices<ILocalizationManager>().First();
            if (LocalizationManager != null)
            {
                LocalizationManager.LanguageChanged += LocalizationManager_LanguageChanged;

                CurrentLanguage = LocalizationManager.CurrentLanguage;
            }
            IsLoading = false;
        }

        /// <summary>
        /// Each message type is registered only if this instance is not yet registered for it,
        /// because the messenger rejects a second registration of the same recipient for the same
        /// type. Every handler logs the receipt and then passes the payload to its On...Received
        /// method through the dispatcher. Errors raised while logging or dispatching are logged,
        /// not rethrown.
        /// </summary>
        protected void RegisterMessages()
        {
            if (!WeakReferenceMessenger.Default.IsRegistered<SettingsChangedMessage>(this))
                WeakReferenceMessenger.Default.Register<SettingsChangedMessage>(this, (r, m) =>
                {
                    try
                    {
                        _ = EventManager.Instance.LogEvent(new AppEvent()
                        {
                            Message = $"WeakReferenceMessenger received from {r}: (message =>  {m})",
                            SourceName = nameof(SettingsChangedMessage),
                        });
                        _ = DispatchManager.Instance.Dispatch(() =>
                        {
                            OnSettingsChangedMessageReceived(m.Value);
                        });
                    }
                    catch (Exception ex)
                    {
                        _ = EventManager.Instance.LogError(ex);
                    }
                });
            if (!WeakReferenceMessenger.Default.IsRegistered<ConnectivityChangedMessage>(this))
                WeakReferenceMessenger.Default.Register<ConnectivityChangedMessage>(this, (r, m) =>
                {
                    try
                    {
                        _ = EventManager.Instance.LogEvent(new AppEvent()
                        {
                            Message = $"WeakReferenceMessenger received from {r}: (message =>  {m})",
                            SourceName = nameof(ConnectivityChangedMessage),
                        });

                        _ = DispatchManager.Instance.Dispatch(() =>
                        {
                            OnConnectivityChangedMessageReceived(m.Value);
                        });
                    }
                    catch (Exception ex)
                    {
                        _ = EventManager.Instance.LogError(ex);
                    }
                });

            if (!WeakReferenceMessenger.Default.IsRegistered<DemoModeChangedMessage>(this))
                WeakReferenceMessenger.Default.Register<DemoModeChangedMessage>(this, (r, m) =>
                {
                    try
                    {
                        _ = EventManager.Instance.LogEvent(new AppEvent()
                        {
                            Message = $"WeakReferenceMessenger received from {r}: (message =>  {m})",
                            SourceName = nameof(DemoModeChangedMessage),
                        });

                        _ = DispatchManager.Instance.Dispatch(() =>
                        {
                            OnDemoModeChangedMessageReceived(m.Value);
                        });
                    }
                    catch (Exception ex)
                    {
                        _ = EventManager.Instance.LogError(ex);
                    }
                });
            if (!WeakReferenceMessenger.Default.IsRegistered<LicenseChangedMessage>(this))
                WeakReferenceMessenger.Default.Register<LicenseChangedMessage>(this, (r, m) =>
                {
                    try
                    {
                        // SourceName carries the runtime type, so the log shows which derived view
                        // model received the license change.
                        _ = EventManager.Instance.LogEvent(new AppEvent()
                        {
                            Message = $"WeakReferenceMessenger received from {r}: (message =>  {m})",
                            SourceName = $"{GetType()}.{nameof(LicenseChangedMessage)}",
                        });
                        _ = DispatchManager.Instance.Dispatch(() =>
                        {
                            OnLicenseChangedMessageReceived(m.Value);
                        });
                    }
                    catch (Exception ex)
                    {
                        _ = EventManager.Instance.LogError(ex);
                    }
                });
            }

        #region Methods

        /// <summary>
        /// Copies stored values into the observable properties while IsLoading is true, which stops
        /// each change hook from writing the same value back. Languages is replaced before
        /// CurrentLanguage is matched against it by code. The match falls back to en-US when the
        /// manager or its current language is missing.
        /// </summary>
        protected void LoadSettings()
        {
            IsLoading = true;

            KeepFlyoutOpen = SettingsApp.General_KeepFlyoutOpen;
            ShowDocumentationTooltips = SettingsApp.General_ShowDocumentationTooltips;
            EnableFirebase = SettingsApp.Firebase_Enable;
            ProUpgradeInAppPurchased = SettingsApp.License_ProUpgradePurchased;
            IsDemoModeOn = SettingsApp.DemoMode_Enabled;
            ShowWikiUris = SettingsApp.General_ShowWikiUris;
            ShowTitleInBar = SettingsApp.General_ShowTitlesInBar;

            HexCode = SettingsApp.Theme_PrimaryThemeColor;
            DeviceDefault = SettingsApp.Theme_UseDeviceDefaultSettings;
            Darkmode = SettingsApp.Theme_UseDarkTheme;

            if (LocalizationManager?.Languages != null)
            {
                ObservableCollection<LocalizationInfo> langs = [];
                foreach (LocalizationInfo lang in LocalizationManager.Languages)
                {
                    langs.Add(lang);
                }
                Languages = langs;
            }
            else
                Languages = [];

            CultureCode = SettingsApp.Localization_CultureCode;
            // Example: with manager code de-DE and Languages holding en-US and de-DE, the de-DE
            // entry is selected; with no match, CurrentLanguage becomes null.
            CurrentLanguage = Languages.Cast<LocalizationInfo>().FirstOrDefault(x => x.Code == (LocalizationManager?.CurrentLanguage?.Code ?? "en-US"));

            IsLoading = false;
        }

        /// <summary>
        /// Removes this instance from the messenger and detaches each manager event handler it
        /// attached; the null checks cover managers that were never resolved.
        /// </summary>
        ~BaseViewModel()
        {
            WeakReferenceMessenger.Default.UnregisterAll(this);

            if (LicenseManager != null)
                LicenseManager.LicenseChanged -= LicenseManager_LicenseChanged;
            if (LocalizationManager != null)
                LocalizationManager.LanguageChanged -= LocalizationManager_LanguageChanged;

            if (UpdateManager != null)
                UpdateManager.UpdateAvailable -= UpdateManager_UpdateAvailable;

            if (UpdateManager != null)
                UpdateManager.NoUpdateAvailable -= UpdateManager_NoUpdateAvailable;
        }

        /// <summary>
        /// Clears the announced version on the dispatcher, so bindings show no pending update.
        /// </summary>
        protected void UpdateManager_NoUpdateAvailable(object? sender, EventArgs e)
        {
            _ = DispatchManager.Instance.Dispatch(() =>
            {
                LatestVersion = null;
                IsUpdateAvailable = false;
            });
        }

        /// <summary>
        /// Compares the reported version with the installed Version string parsed as
        /// System.Version. For example, installed 1.4.0 with reported 1.5.0 gives true, and
        /// reported 1.4.0 gives false. Version must hold a parseable version string when this runs,
        /// or the constructor throws.
        /// </summary>
        protected void UpdateManager_UpdateAvailable(object? sender, UpdateAvailableArgs e)
        {
            _ = DispatchManager.Instance.Dispatch(() =>
            {
                LatestVersion = e.LatestVersion;
                IsUpdateAvailable = LatestVersion > new Version(Version);
            });
        }

        /// <summary>
        /// Only LicenseChangedEventArgs carry data; any other EventArgs is ignored. Setting
        /// LicenseValid and LicenseKey also recomputes HasLicense through their change hooks when
        /// their values change.
        /// </summary>
        protected void LicenseManager_LicenseChanged(object? sender, EventArgs e)
        {
            _ = DispatchManager.Instance.Dispatch(() =>
            {
                if (e is LicenseChangedEventArgs args)
                {
                    LicenseValid = args.Valid;
                    IsLightVersion = !args.Valid;
                    LicenseKey = args.LicenseKey;
                    LastLicenseCheck = args.CheckDate;
                }
            });
        }

        /// <summary>
        /// Applies the new language while IsLoading is true, so OnCurrentLanguageChanged neither
        /// saves it again nor calls Change on the manager in return.
        /// </summary>
        protected void LocalizationManager_LanguageChanged(object? sender, EventArgs? e)
        {
            _ = DispatchManager.Instance.Dispatch(() =>
            {
                if (e is LanguageChangedEventArgs args)
                {
                    IsLoading = true;
                    CurrentLanguage = args.LanguageInfo;
                    CultureCode = args.LanguageCode;
                    IsLoading = false;
                }
            });
        }

        /// <summary>
        /// Ignores the payload and reloads everything from SettingsApp, so this instance picks up
        /// values written elsewhere.
        /// </summary>
        protected void OnSettingsChangedMessageReceived(SettingsApp settings)
        {
            try
            {
                LoadSettings();
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// WifiOn is true only when the reported profiles include WiFi; null args leave it
        /// unchanged.
        /// </summary>
        protected void OnConnectivityChangedMessageReceived(ConnectivityChangedEventArgs args)
        {
            try
            {
                if (args != null)
                {
                    WifiOn = args.ConnectionProfiles.Contains(ConnectionProfile.WiFi);

                    _ = EventManager.Instance.LogEvent(new AppEvent()
                    {
                        SourceName = nameof(BaseViewModel),
                        Message = $"App: Connectivity has changed: wifi available: {WifiOn}"
                    });
                }
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// Turning demo mode on also clears IsConnecting; turning it off leaves IsConnecting as it
        /// is.
        /// </summary>
        protected void OnDemoModeChangedMessageReceived(bool demoModeEnabled)
        {
            try
            {
                IsDemoModeOn = demoModeEnabled;
                if (IsDemoModeOn)
                    IsConnecting = false;
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
        }

        /// <summary>
        /// Hands the license to the manager and recomputes the flags. A null or invalid license
        /// gives IsLightVersion true and LicenseValid false, and a null license also gives an empty
        /// key.
        /// </summary>
        protected void OnLicenseChangedMessageReceived(ILicenseInfo? license)
        {
            try
            {
                if (LicenseManager != null)
                    LicenseManager.CurrentLicense = license;

                IsLightVersion = license is not { IsValid: true };
                LicenseValid = license?.IsValid ?? false;
                LicenseKey = license?.License ?? string.Empty;
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Flipping KeepFlyoutOpen runs its change hook, which persists the value and switches
        /// Flyout between Locked and Flyout.
        /// </summary>
        [RelayCommand]
        protected void ToggleFlyoutPinning()
        {
            KeepFlyoutOpen = !KeepFlyoutOpen;
        }

        bool CanExecuteCheckForUpdates() => !IsCheckingForUpdates;
        /// <summary>
        /// Returns false only when there is no update manager. The awaited result is discarded;
        /// update state arrives through the UpdateAvailable and NoUpdateAvailable handlers.
        /// IsCheckingForUpdates is set through the dispatcher before and after the check so that
        /// CanExecute follows it.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanExecuteCheckForUpdates))]
        protected async Task<bool> CheckForUpdates()
        {
            if (UpdateManager == null) return false;
            _ = await DispatchManager.Instance.DispatchAsync(() =>
            {
                IsCheckingForUpdates = true;
            });
            _ = await UpdateManager.CheckForUpdateAsync(UpdateSecretsManager.ProductCode()); // This will trigger the update available event if an update is available
            _ = await DispatchManager.Instance.DispatchAsync(() =>
            {
                IsCheckingForUpdates = false;
            });
            return true;
        }

        /// <summary>
        /// Opens a fixed address through OpenUri, which sets the busy state and opens it through
        /// ConfirmExternalUriHelper.
        /// </summary>
        [RelayCommand]
        protected Task DownloadUpdate() => OpenUri(@"https://vendor.example/");

        /// <summary>
        /// Close behaves the same as Back: both go back one step through ShellNavigator and return
        /// its bool result.
        /// </summary>
        [RelayCommand]
        protected Task<bool> Close()
        {
            return Back();
        }

        [RelayCommand]
        protected Task<bool> Back()
        {
            return ShellNavigator.Instance.GoBackAsync();
        }

#pragma warning disable CA1416 // Validate platform compatibility
        /// <summary>
        /// These commands navigate by passing the page class name as the route to ShellNavigator
        /// and return its bool result.
        /// </summary>
        [RelayCommand]
        protected Task<bool> ShowBuildDetails()
        {
            return ShellNavigator.Instance.GoToAsync(nameof(Views.Pages.VersionDetailPage));
        }
#pragma warning restore CA1416 // Validate platform compatibility

        [RelayCommand]
        protected Task<bool> ShowNewVersionInfo()
        {
            return ShellNavigator.Instance.GoToAsync(nameof(Views.Modals.NewInThisVersionModalPage));
        }

#pragma warning disable CA1416 // Validate platform compatibility
        [RelayCommand]
        protected Task<bool> OpenSettings()
        {
            return ShellNavigator.Instance.GoToAsync(nameof(Views.SettingsPage));
        }

        [RelayCommand]
        protected Task<bool> ShowQuickSettings()
        {
            return ShellNavigator.Instance.GoToAsync(nameof(Views.Modals.SettingsQuickModalPage));
        }

        [RelayCommand]
        protected void GoToDeviceSettings()
        {
            SettingsApp.OpenDeviceSettings();
        }
#pragma warning restore CA1416 // Validate platform compatibility

        [RelayCommand]
        protected Task<bool> ShowCloudSyncSettingsPage()
        {
            return ShellNavigator.Instance.GoToAsync(nameof(Views.Modals.AdjustCloudSyncModalPage));
        }

        [RelayCommand]
        protected Task<bool> ShowPrivacySettingsPage()
        {
            return ShellNavigator.Instance.GoToAsync(nameof(Views.Modals.AdjustPrivacyModalPage));
        }

        [RelayCommand]
        protected Task<bool> ShowWelcomeWindow()
        {
            return ShellNavigator.Instance.GoToAsync(nameof(Views.Modals.WelcomeModalPage));
        }

        [RelayCommand]
        protected Task<bool> GoToAuthPage()
        {
            // Unlike the other navigation commands, this one calls GoToRootAsync.
            return ShellNavigator.Instance.GoToRootAsync(nameof(Views.AuthPage));
        }

        /// <summary>
        /// Takes one of three paths. An in-app purchase broadcasts a built valid license without
        /// asking the server. Otherwise a stored license with a non-empty key is checked, written
        /// back with its new LastCheck, saved encrypted and broadcast. Otherwise, on the very first
        /// launch, LicenseActivationShown is raised. LastLicenseCheck is stamped only when no
        /// exception occurred. The busy state and IsCheckingLicense are cleared after the catch, so
        /// a failure still ends the check.
        /// </summary>
        [RelayCommand]
        protected async Task CheckLicense()
        {
            try
            {
                if (IsCheckingLicense)
                    return;
                _ = await DispatchManager.Instance.DispatchAsync(() =>
                {
                    SetBusy(true);
                    IsCheckingLicense = true;
                });
                if (ProUpgradeInAppPurchased)
                {
                    // When the pro version has been purchased in-app we don't need to check the server
                    ILicenseInfo info = new LicenseInfo()
                    {
                        IsActive = true,
                        IsValid = true,
                        License = "com.appname.support.pro",
                        LastCheck = DateTime.Now,
                    };
                    // Each instance registered for this message receives it in
                    // OnLicenseChangedMessageReceived, which stores the license in the manager and
                    // updates the flags.
                    WeakReferenceMessenger.Default.Send(new LicenseChangedMessage(info));
                }
                else
                {
                    // A stored value that yields null, or a license with an empty License key,
                    // falls through to the first-launch branch.
                    LicenseInfo? licenseInfo = JsonConvertHelper.ToObject<LicenseInfo?>(SettingsApp.LicenseInfo);
                    if (!string.IsNullOrEmpty(licenseInfo?.License))
                    {
                        // The result will set the license to active if successful
                        _ = await CheckLicenseValidAsync(licenseInfo);

                        // Serialized after the check, so the stored copy carries the updated
                        // LastCheck and IsValid; a null serialization result is stored as an empty
                        // string.
                        SettingsApp.LicenseInfo = JsonConvertHelper.ToSettingsString(licenseInfo) ?? String.Empty;

                        // Sync settings
                        SettingsApp.App_LastSettingsChange = DateTime.Now;
                        // The save runs through the dispatcher, using the stored Firebase
                        // passphrase and the encryption password.
                        _ = await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            return SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
                        });

                        // Notify app once the license has be checked and set...
                        WeakReferenceMessenger.Default.Send(new LicenseChangedMessage(licenseInfo));
                    }
                    else if (VersionTracking.Default.IsFirstLaunchEver && !LicenseActivationShown)
                    {
                        // Raised only on the first launch ever and only while the flag is still
                        // false.
                        _ = DispatchManager.Instance.Dispatch(() =>
                        {
                            LicenseActivationShown = true;
                        });
                    }
                }
                _ = DispatchManager.Instance.Dispatch(() =>
                {
                    LastLicenseCheck = DateTime.Now;
                });
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
            _ = await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsCheckingLicense = false;
            });
        }

#pragma warning disable CA1416 // Validate platform compatibility
        /// <summary>
        /// Accepts a Uri or a string. Any other parameter, or an empty string, opens nothing but
        /// still toggles the busy state. Busy is cleared after the catch, so a failed open does not
        /// leave the page busy.
        /// </summary>
        [RelayCommand]
        protected async Task OpenUri(object parameter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);

                string uri = string.Empty;
                // The command was clicked...
                if (parameter is Uri param)
                {
                    uri = param.ToString();
                }
                else if (parameter is string sParam)
                {
                    uri = sParam;
                }
                if (!string.IsNullOrEmpty(uri))
                {
                    _ = await ConfirmExternalUriHelper.OpenExternalUriAsync(uri);
                }
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false, Dispatcher);
        }
#pragma warning restore CA1416

        /// <summary>
        /// BiometricAuthed mirrors only IsSuccessful. An exception leaves it unchanged and is
        /// logged. The prompt texts come from the localized Strings resources.
        /// </summary>
        [RelayCommand]
        private async Task BiometricAuth()
        {
            AuthenticationResult? result = default;
            try
            {
                await SetBusyAsync(true, Dispatcher);

                result = await BiometricAuthentication.Current.AuthenticateAsync(new AuthenticationRequest(Strings.RequestedBiometricAuthHeadline, Strings.RequestedBiometricAuthContent));
                _ = await DispatchManager.Instance.DispatchAsync(() =>
                {
                    BiometricAuthed = result.IsSuccessful;
                });
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        /// <summary>
        /// A DocumentationIdentifier is turned into a URL by DocumentationManager, opened, and then
        /// logged. A string goes to OpenUri, which sets and clears busy itself, so busy is already
        /// false before this method clears it again.
        /// </summary>
        [RelayCommand]
        protected async Task OpenWikiUri(object paramter)
        {
            try
            {
                await SetBusyAsync(true, Dispatcher);
#pragma warning disable CA1416
                if (paramter is DocumentationIdentifier identifier)
                {
#pragma warning restore CA1416
                    await ConfirmExternalUriHelper.OpenExternalUriAsync(DocumentationManager.CreateUrl(identifier));
                    EventManager.Instance.LogInfo(new()
                    {
                        Message = $"{AppInfo.Current.Name}: Wiki URL opened: '{identifier}'",
                        SourceName = nameof(OpenWikiUri)
                    });
                }
                else if (paramter is string urlString)
                {
                    await OpenUri(urlString);
                }
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
            await SetBusyAsync(false, Dispatcher);
        }

        #endregion

        #region Cloud Sync

        /// <summary>
        /// Deduplicates by the text of the lambda body. Pushing the same selector text twice leaves
        /// one entry. The same property reached through a lambda with a different parameter name
        /// prints a different body and is kept twice.
        /// </summary>
        public static void AddToSyncList(Expression<Func<SettingsApp, object>> expression)
        {
            if (Firebase_SyncExpressions?.FirstOrDefault(e => e?.Body.ToString() == expression?.Body.ToString()) == null)
                Firebase_SyncExpressions?.Push(expression);
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Asks the server only when the license is marked invalid or was last checked more than 7
        /// days ago. For example, a valid license checked 3 days ago skips the request and is just
        /// handed to the manager, while one checked 10 days ago triggers it. After a request,
        /// LastCheck is stamped and IsValid follows result.Success, with a null result counting as
        /// failure. A null license skips the request, is set as current, and gives false. No
        /// manager, or an error, also gives false.
        /// </summary>
        protected async Task<bool> CheckLicenseValidAsync(ILicenseInfo license)
        {
            try
            {
                if (LicenseManager == null)
                    return false;

                // Don't check to frequently in order to avoid server response limits
                if (license?.IsValid == false
                    || license?.LastCheck < DateTime.Now.Subtract(TimeSpan.FromDays(7)))
                {
                    ILicenseQueryResult result = await LicenseManager.CheckLicenseAsync(license, LicenseServerTarget.SumUp);

                    license.LastCheck = DateTime.Now; // Update time here no matter what the result is, to avoid overloading the server
                    license.IsValid = result != null && result.Success;
                }
                else
                {
                    // Even when the license is no longer valid according to the server, it still needs to be set.
                    // This is valide based on LastCheck prop, so that we don't overload the server
                    LicenseManager.CurrentLicense = license;
                }

                return license?.IsValid ?? false;
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
            return false;
        }


        /// <summary>
        /// Only the Available state counts; any other availability, or an exception, gives false.
        /// </summary>
        protected async Task<bool> CheckBiometricAuthAvailableAsync()
        {
            try
            {
                return (await BiometricAuthentication.Current.CheckAvailabilityAsync(Authenticator.Biometric)).Availability == AuthenticationAvailability.Available;
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
            return false;
        }

        /// <summary>
        /// Reads the installed version and build strings from AppInfo; errors are logged rather
        /// than thrown.
        /// </summary>
        protected void UpdateVersionBuild()
        {
            try
            {
                Version = AppInfo.VersionString;
                Build = AppInfo.BuildString;
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
        }

        #region Toast

        /// <summary>
        /// shortTime chooses between the short and long toast duration; the token source, when
        /// given, is passed on to ToastManager.
        /// </summary>
        protected static Task ShowToastNotificationAsync(string message, bool shortTime = true, double fontSize = 14, CancellationTokenSource? cts = default)
        {
            return ToastManager.ShowToastNotificationAsync(message, shortTime ? ToastDuration.Short : ToastDuration.Long, fontSize, cts);
        }
        #endregion

        #region Storage
        /// <summary>
        /// An empty root opens the picker at its default location. A cancelled or failed pick
        /// returns null rather than the unsuccessful result.
        /// </summary>
        protected static async Task<FolderPickerResult?> SelectFolderAsync(string root)
        {
            FolderPickerResult result;
            if (!string.IsNullOrEmpty(root))
            {
                result = await FolderPicker.Default.PickAsync(root);
            }
            else
            {
                result = await FolderPicker.Default.PickAsync();
            }

            return result.IsSuccessful ? result : null;
        }

        /// <summary>
        /// Limits the picker to image types and sets the title only when one is given; the picker's
        /// result is returned as is.
        /// </summary>
        protected static async Task<FileResult?> SelectImageAsync(string title)
        {
            PickOptions? options = new()
            {
                FileTypes = FilePickerFileType.Images,
            };
            if (!string.IsNullOrEmpty(title))
                options.PickerTitle = title;
            return await FilePicker.Default.PickAsync(options);
        }

        #endregion

        #endregion

        /// <summary>
        /// Refreshes WifiOn from the current connectivity and re-reads the manager's license, since
        /// either may have changed while the page was hidden. Without a current license the
        /// previous license fields remain.
        /// </summary>
        public virtual void OnAppearing()
        {
            WifiOn = Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi);

            if (LicenseManager?.CurrentLicense != null)
            {
                LicenseKey = LicenseManager.CurrentLicense.License;
                LicenseValid = LicenseManager.CurrentLicense.IsValid;
                IsLightVersion = !LicenseValid;
            }
        }
        #region Events

        /// <summary>
        /// Empties the shared sync stack first. When a setting has changed, broadcasts
        /// SettingsChangedMessage and saves the settings encrypted. Resets BiometricAuthed if
        /// ResetBiometricAuthOnPageLeave is set. Busy is cleared after the catch.
        /// </summary>
        public void OnDisappearing()
        {
            try
            {
                SetBusy(true, Dispatcher);

                #region Cloud Sync
                if (Firebase_SyncExpressions?.Count > 0)
                {
                    // Pops until the stack is empty; the popped selectors are discarded.
                    while (Firebase_SyncExpressions?.TryPop(out _) == true)
                    {
                    }
                }
                #endregion

                // Only a pending change triggers the broadcast and the save. SettingsChanged is
                // cleared inside the dispatched work, after the save has been awaited.
                if (SettingsApp.SettingsChanged)
                {
                    // Notify...
                    WeakReferenceMessenger.Default.Send(new SettingsChangedMessage(SettingsApp.SettingsObject));

                    // Save local settings changes in a single thread
                    _ = DispatchManager.Instance.Dispatch(async () =>
                    {
                        #region Cloud Sync
                        SettingsApp.App_LastSettingsChange = DateTime.Now;
                        _ = await DispatchManager.Instance.DispatchAsync(() =>
                        {
                            return SettingsApp.SaveSettingsEncryptedAsync(SettingsApp.Firebase_PassPhrase, SettingsApp.Encryption_Password);
                        });
                        #endregion

                        SettingsApp.SettingsChanged = false;
                    });
                }

                if (ResetBiometricAuthOnPageLeave)
                {
                    BiometricAuthed = false;
                }
            }
            catch (Exception ex)
            {
                _ = EventManager.Instance.LogError(ex);
            }
            SetBusy(false, Dispatcher);
        }

        #endregion

        #region ValueChanged

        /// <summary>
        /// A light version cannot keep Firebase enabled; switching to light turns it off, and the
        /// EnableFirebase hook persists that.
        /// </summary>
        partial void OnIsLightVersionChanged(bool value)
        {
            if (EnableFirebase && value) { EnableFirebase = false; }
        }

        /// <summary>
        /// Writes back only outside LoadSettings and only when the stored value differs. Flyout is
        /// updated in both cases, so loading also applies the pin state.
        /// </summary>
        partial void OnKeepFlyoutOpenChanged(bool value)
        {
            if (!IsLoading && SettingsApp.General_KeepFlyoutOpen != value)
            {
                SettingsApp.General_KeepFlyoutOpen = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.General_KeepFlyoutOpen, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }

            // Update the current observable object
            Flyout = value ? FlyoutBehavior.Locked : FlyoutBehavior.Flyout;
        }

        /// <summary>
        /// The observable name differs from the stored one: the value is persisted to
        /// License_AcceptEndUserLicenseAgreement.
        /// </summary>
        partial void OnAcceptSoftwareUsageAgreementChanged(bool value)
        {
            if (!IsLoading && SettingsApp.License_AcceptEndUserLicenseAgreement != value)
            {
                SettingsApp.License_AcceptEndUserLicenseAgreement = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.License_AcceptEndUserLicenseAgreement, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }
        }

        /// <summary>
        /// HasLicense is set by three hooks, each from its own inputs: here from the purchase flag
        /// or validity, in OnLicenseValidChanged from validity or the purchase flag, and in
        /// OnLicenseKeyChanged from a non-empty key.
        /// </summary>
        partial void OnProUpgradeInAppPurchasedChanged(bool value)
        {
            HasLicense = value || LicenseValid;
        }

        partial void OnLicenseKeyChanged(string value)
        {
            HasLicense = !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Besides HasLicense, a change in validity outside LoadSettings is stored as
        /// License_ProUpgradePurchased.
        /// </summary>
        partial void OnLicenseValidChanged(bool value)
        {
            HasLicense = value || ProUpgradeInAppPurchased;

            if (!IsLoading && SettingsApp.License_ProUpgradePurchased != value)
            {
                SettingsApp.License_ProUpgradePurchased = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.License_ProUpgradePurchased, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }
        }

        /// <summary>
        /// Losing the license turns Firebase off.
        /// </summary>
        partial void OnHasLicenseChanged(bool value)
        {
            if (EnableFirebase && !value) { EnableFirebase = false; }
        }

        /// <summary>
        /// Same write-back pattern as the other settings hooks: it is skipped while IsLoading is
        /// true and when the stored value already matches, so a reload does not save again.
        /// </summary>
        partial void OnInterstitialCounterChanged(int value)
        {
            if (!IsLoading && SettingsApp.Ads_InterstitialCounter != value)
            {
                SettingsApp.Ads_InterstitialCounter = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Ads_InterstitialCounter, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }
        }

        partial void OnAskForPersonalAdsConsentChanged(bool value)
        {
            if (!IsLoading && SettingsApp.Ads_AskForPersonalizedAds != value)
            {
                SettingsApp.Ads_AskForPersonalizedAds = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Ads_AskForPersonalizedAds, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }
        }

        /// <summary>
        /// Stored under the privacy key Privacy_AllowPersonalizedAds rather than under an Ads_ key.
        /// </summary>
        partial void OnShowPersonalizedAdsChanged(bool value)
        {
            // Update stored settings
            if (!IsLoading && SettingsApp.Privacy_AllowPersonalizedAds != value)
            {
                SettingsApp.Privacy_AllowPersonalizedAds = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Privacy_AllowPersonalizedAds, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }
        }

        /// <summary>
        /// Persists EnableFirebase outside LoadSettings. The consent, light-version and license
        /// hooks that force it to false go through this hook, so their changes are saved as well.
        /// </summary>
        partial void OnEnableFirebaseChanged(bool value)
        {
            // Update stored settings
            if (!IsLoading && SettingsApp.Firebase_Enable != value)
            {
                SettingsApp.Firebase_Enable = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Firebase_Enable, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }
        }

        /// <summary>
        /// Withdrawing consent disables Firebase even while IsLoading is true, since that step is
        /// outside the guard. Granting consent does not enable Firebase.
        /// </summary>
        partial void OnAcceptFirebaseTermsOfServiceChanged(bool value)
        {
            // Update stored settings
            if (!IsLoading && SettingsApp.Firebase_AcceptFirebaseTermsOfService != value)
            {
                SettingsApp.Firebase_AcceptFirebaseTermsOfService = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Firebase_AcceptFirebaseTermsOfService, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }

            if (!value)
            {
                EnableFirebase = false;
            }
        }

        partial void OnAcceptFirebaseDataProcessingChanged(bool value)
        {
            // Update stored settings
            if (!IsLoading && SettingsApp.Firebase_AcceptFirebaseDataProcessing != value)
            {
                SettingsApp.Firebase_AcceptFirebaseDataProcessing = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Firebase_AcceptFirebaseDataProcessing, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }

            if (!value)
            {
                EnableFirebase = false;
            }
        }

        partial void OnAcceptFirebaseRealtimeDatabaseChanged(bool value)
        {
            // Update stored settings
            if (!IsLoading && SettingsApp.Firebase_AcceptFirebaseRealtimeDatabase != value)
            {
                SettingsApp.Firebase_AcceptFirebaseRealtimeDatabase = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Firebase_AcceptFirebaseRealtimeDatabase, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }
            if (!value)
            {
                EnableFirebase = false;
            }
        }

        partial void OnAcceptFirebaseDisclaimerChanged(bool value)
        {
            // Update stored settings
            if (!IsLoading && SettingsApp.Firebase_AcceptFirebaseDisclaimer != value)
            {
                SettingsApp.Firebase_AcceptFirebaseDisclaimer = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Firebase_AcceptFirebaseDisclaimer, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }
            if (!value)
            {
                EnableFirebase = false;
            }
        }

        /// <summary>
        /// Only switching device default on applies a theme, AppTheme.Unspecified; switching it off
        /// changes nothing on screen.
        /// </summary>
        partial void OnDeviceDefaultChanged(bool value)
        {
            // DO NOT CONFIGURE SETTINGS TO SYNC -> This does more harm than good! 
            if (!IsLoading && SettingsApp.Theme_UseDeviceDefaultSettings != value)
            {
                SettingsApp.Theme_UseDeviceDefaultSettings = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Theme_UseDeviceDefaultSettings, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
                if (value)
                    ThemeManager.Instance.ApplyTheme(AppTheme.Unspecified, Application.Current);
            }
        }

        /// <summary>
        /// Applies Dark or Light immediately, whatever DeviceDefault is.
        /// </summary>
        partial void OnDarkmodeChanged(bool value)
        {
            // DO NOT CONFIGURE SETTINGS TO SYNC -> This does more harm than good! 
            if (!IsLoading && SettingsApp.Theme_UseDarkTheme != value)
            {
                SettingsApp.Theme_UseDarkTheme = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Theme_UseDarkTheme, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
                ThemeManager.Instance.ApplyTheme(value ? AppTheme.Dark : AppTheme.Light, Application.Current);
            }
        }

        /// <summary>
        /// FindThemeOrDefault maps the stored hex code to a theme, which is used for both the app's
        /// primary color and the platform color.
        /// </summary>
        partial void OnHexCodeChanged(string value)
        {
            // DO NOT CONFIGURE SETTINGS TO SYNC -> This does more harm than good! 
            if (!IsLoading && SettingsApp.Theme_PrimaryThemeColor != value)
            {
                SettingsApp.Theme_PrimaryThemeColor = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Theme_PrimaryThemeColor, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
                ThemeManager.Instance.UpdatePrimaryThemeColor(ThemeManager.Instance.FindThemeOrDefault(value), Application.Current);
                ThemeManager.Instance.UpdatePlatformThemeColor(ThemeManager.Instance.FindThemeOrDefault(value));
            }
        }

        /// <summary>
        /// Null selections are ignored. Besides the stored code, CultureCode is updated and the
        /// manager's Change is called with the new entry.
        /// </summary>
        partial void OnCurrentLanguageChanged(LocalizationInfo value)
        {
            if (value != null && !IsLoading && SettingsApp.Localization_CultureCode != value.Code)
            {
                SettingsApp.Localization_CultureCode = CultureCode = value.Code;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Localization_CultureCode, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
                LocalizationManager?.Change(value);
            }
        }

        /// <summary>
        /// The three privacy hooks follow the same guarded write-back and only store the choice.
        /// </summary>
        partial void OnAcceptPrivacyPolicyChanged(bool value)
        {
            // Update stored settings
            if (!IsLoading && SettingsApp.Privacy_AcceptPrivacyPolicy != value)
            {
                SettingsApp.Privacy_AcceptPrivacyPolicy = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Privacy_AcceptPrivacyPolicy, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }
        }

        partial void OnAllowCrashAnalyticsChanged(bool value)
        {
            // Update stored settings
            if (!IsLoading && SettingsApp.Privacy_AllowCrashAnalytics != value)
            {
                SettingsApp.Privacy_AllowCrashAnalytics = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Privacy_AllowCrashAnalytics, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }
        }

        partial void OnAllowAnalyticsDataChanged(bool value)
        {
            // Update stored settings
            if (!IsLoading && SettingsApp.Privacy_AllowAnalyticsData != value)
            {
                SettingsApp.Privacy_AllowAnalyticsData = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.Privacy_AllowAnalyticsData, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);
            }
        }

        /// <summary>
        /// Stored under General_ShowDocumentationTooltips, which LoadSettings reads back on the
        /// next reload.
        /// </summary>
        partial void OnShowDocumentationTooltipsChanged(bool value)
        {
            // Update stored settings
            if (!IsLoading && SettingsApp.General_ShowDocumentationTooltips != value)
            {
                SettingsApp.General_ShowDocumentationTooltips = value;
                MauiSettingsGeneric<SettingsApp>.SaveSetting(setting => SettingsApp.General_ShowDocumentationTooltips, (System.Text.Json.Serialization.JsonSerializerContext?)null, (string?)null);

            }
        }
        #endregion
    }
}
