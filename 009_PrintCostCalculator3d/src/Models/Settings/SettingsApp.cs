using TelmeNia.Maui;
using TelmeNia.Maui.Attributes;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Diagnostics;
using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.Models.Settings
{
    public partial class SettingsApp : MauiSettings<SettingsApp>
    {
        #region Properties
        /// <summary>
        /// Process-wide dirty flag shared by all code that edits settings. It is not persisted, so
        /// it starts false on every launch.
        /// </summary>
        static bool _settingsChanged = false;
        /// <summary>
        /// Set when a setting is edited. The encrypted save clears it after it succeeds.
        /// </summary>
        public static bool SettingsChanged
        {
            get => _settingsChanged;
            set
            {
                // Writing the same value again is a no-op. This keeps repeated edits cheap and
                // gives one place to hook change handling.
                if (_settingsChanged == value)
                    return;
                _settingsChanged = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Opens the operating system's settings page for this app, for example to change
        /// permissions. Nothing in SettingsApp is read or written.
        /// </summary>
        public static void OpenDeviceSettings()
        {
            // Uses the MAUI AppInfo API, so it must run where the platform UI is available.
            AppInfo.ShowSettingsUI();
        }
        #endregion
    }

    // Main App
    public partial class SettingsApp
    {
        #region App
        /// <summary>
        /// Gets or sets the App_SettingsVersion. Currently used for user defaults.
        /// </summary>
        [MauiSetting(Name = "App_SettingsVersion", DefaultValue = "1.0.0")]
        public static Version? App_SettingsVersion { get; set; }

        /// <summary>
        /// Gets or sets the App_LastSettingsChange. Currently used for user defaults.
        /// </summary>
        [MauiSetting(Name = "App_LastSettingsChange")]
        public static DateTime App_LastSettingsChange { get; set; } = DateTime.MinValue;
        #endregion

        #region Encryption
        /// <summary>
        /// Gets or sets the Encryption_Password. The hashed password used to encrypt confidential data.
        /// </summary>
        [MauiSetting(Name = "Encryption_Password", DefaultValue = "", Secure = true, SkipForExport = true)]
        public static string Encryption_Password { get; set; } = string.Empty;
        #endregion

        #region License
        /// <summary>
        /// Gets or sets the License_AcceptEndUserLicenseAgreement. If this option is set to <see langword="true"/> the user has confirmed the EULA forcefully.
        /// </summary>
        [MauiSetting(Name = "License_AcceptEndUserLicenseAgreement", DefaultValue = false, SkipForExport = true)]
        public static bool License_AcceptEndUserLicenseAgreement { get; set; } = false;

        /// <summary>
        /// Gets or sets the License_ProUpgradePurchased. 
        /// </summary>
        [MauiSetting(Name = "License_ProUpgradePurchased", DefaultValue = false, SkipForExport = true)]
        public static bool License_ProUpgradePurchased { get; set; } = false;

        /// <summary>
        /// Gets or sets the LicenseInfo. A serialized string of the <see cref="LicenseInfo"/> information.
        /// </summary>
        [MauiSetting(Name = "LicenseInfo", DefaultValue = "", Secure = true, Encrypt = true, SkipForExport = true)]
        public static string LicenseInfo { get; set; } = string.Empty;
        #endregion

        #region Cloud
        /// <summary>
        /// Gets or sets the Cloud_ShowInitialPrompt. If <see langword="true"/> the app will show a prompt to  cloud service after the first startup.
        /// </summary>
        [MauiSetting(Name = "Cloud_ShowInitialPrompt", DefaultValue = true)]
        public static bool Cloud_ShowInitialPrompt { get; set; } = true;

        /// <summary>
        /// Gets or sets the Cloud_EnableSync. If <see langword="true"/> the app enables cloud synchronization, if possible.
        /// </summary>
        [MauiSetting(Name = "Cloud_EnableSync", DefaultValue = false)]
        public static bool Cloud_EnableSync { get; set; } = false;
        #endregion

        #region Theme
        /// <summary>
        /// Gets or sets the Theme_UseDeviceDefaultSettings. If set to <see langword="true"/> the local theme options will be overriden.
        /// </summary>
        [MauiSetting(Name = "Theme_UseDeviceDefaultSettings", DefaultValue = true)]
        public static bool Theme_UseDeviceDefaultSettings { get; set; } = true;

        /// <summary>
        /// Gets or sets the Theme_UseDarkTheme. If <see cref="Theme_UseDeviceDefaultSettings"/> is set to <see langword="false"/> this setting is used to determine the preferred theme.
        /// </summary>
        [MauiSetting(Name = "Theme_UseDarkTheme", DefaultValue = true)]
        public static bool Theme_UseDarkTheme { get; set; } = true;

        /// <summary>
        /// Gets or sets the Theme_PrimaryThemeColor. Currently not used.
        /// </summary>
        [MauiSetting(Name = "Theme_PrimaryThemeColor", DefaultValue = "")]
        public static string Theme_PrimaryThemeColor { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Theme_AppEntryPoint. Currently not used.
        /// </summary>
        [MauiSetting(Name = "Theme_AppEntryPoint", DefaultValue = "CalculatorPage")]
        public static string Theme_AppEntryPoint { get; set; } = string.Empty;
        #endregion

        #region General
        /// <summary>
        /// Gets or sets the General_IsFirstStart. Currently not used.
        /// </summary>
        [MauiSetting(Name = "General_IsFirstStart", DefaultValue = true, SkipForExport = true)]
        public static bool General_IsFirstStart { get; set; } = true;

        /// <summary>
        /// Gets or sets the General_RefreshOnPageAppearing. Currently not used.
        /// </summary>
        [MauiSetting(Name = "General_RefreshOnPageAppearing", DefaultValue = true)]
        public static bool General_RefreshOnPageAppearing { get; set; } = true;

        /// <summary>
        /// Gets or sets the  General_ShowWikiUris
        /// </summary>
        [MauiSetting(Name = "General_ShowWikiUris", DefaultValue = true)]
        public static bool General_ShowWikiUris { get; set; } = true;

        /// <summary>
        /// Gets or sets the General_ShowTitlesInBar
        /// </summary>
        [MauiSetting(Name = "General_ShowTitlesInBar", DefaultValue = false)]
        public static bool General_ShowTitlesInBar { get; set; } = false;

        /// <summary>
        /// Gets or sets the General_ExpandTopView
        /// </summary>
        [MauiSetting(Name = "General_ExpandTopView", DefaultValue = false)]
        public static bool General_ExpandTopView { get; set; } = false;

        /// <summary>
        /// Gets or sets the General_KeepFlyoutOpen
        /// </summary>
        [MauiSetting(Name = "General_KeepFlyoutOpen", DefaultValue = false)]
        public static bool General_KeepFlyoutOpen { get; set; } = false;
        
        /// <summary>
        /// Gets or sets the General_WelcomWindowShown
        /// </summary>
        [MauiSetting(Name = "General_WelcomWindowShown", DefaultValue = false, SkipForExport = true)]
        public static bool General_WelcomWindowShown { get; set; } = false;

        /// <summary>
        /// Gets or sets the General_ShowDocumentationTooltips
        /// </summary>
        [MauiSetting(Name = "General_ShowDocumentationTooltips", DefaultValue = true)]
        public static bool General_ShowDocumentationTooltips { get; set; } = true;
        #endregion

        #region Backup
        /// <summary>
        /// Gets or sets the Backup_LastBackup
        /// </summary>
        [MauiSetting(Name = "Backup_LastBackup")]
        public static DateTime Backup_LastBackup { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Gets or sets the Backup_FullBackup
        /// </summary>
        [MauiSetting(Name = "Backup_FullBackup", DefaultValue = true)]
        public static bool Backup_FullBackup { get; set; } = true;

        /// <summary>
        /// Gets or sets the Backup_Settings
        /// </summary>
        [MauiSetting(Name = "Backup_Settings", DefaultValue = true)]
        public static bool Backup_Settings { get; set; } = true;

        /// <summary>
        /// Gets or sets the Backup_Printers
        /// </summary>
        [MauiSetting(Name = "Backup_Printers", DefaultValue = true)]
        public static bool Backup_Printers { get; set; } = true;

        /// <summary>
        /// Gets or sets the Backup_Materials
        /// </summary>
        [MauiSetting(Name = "Backup_Materials", DefaultValue = true)]
        public static bool Backup_Materials { get; set; } = true;

        /// <summary>
        /// Gets or sets the Backup_MaterialTypes
        /// </summary>
        [MauiSetting(Name = "Backup_MaterialTypes", DefaultValue = true)]
        public static bool Backup_MaterialTypes { get; set; } = true;

        /// <summary>
        /// Gets or sets the Backup_Customers
        /// </summary>
        [MauiSetting(Name = "Backup_Customers", DefaultValue = true)]
        public static bool Backup_Customers { get; set; } = true;

        /// <summary>
        /// Gets or sets the Backup_Calculations
        /// </summary>
        [MauiSetting(Name = "Backup_Calculations", DefaultValue = true)]
        public static bool Backup_Calculations { get; set; } = true;

        /// <summary>
        /// Gets or sets the Backup_HourlyMachineRates
        /// </summary>
        [MauiSetting(Name = "Backup_HourlyMachineRates", DefaultValue = true)]
        public static bool Backup_HourlyMachineRates { get; set; } = true;

        /// <summary>
        /// Gets or sets the Backup_Manufacturers
        /// </summary>
        [MauiSetting(Name = "Backup_Manufacturers", DefaultValue = true)]
        public static bool Backup_Manufacturers { get; set; } = true;

        /// <summary>
        /// Gets or sets the Backup_Worksteps
        /// </summary>
        [MauiSetting(Name = "Backup_Worksteps", DefaultValue = true)]
        public static bool Backup_Worksteps { get; set; } = true;

        /// <summary>
        /// Gets or sets the Backup_EncryptBackupFile
        /// </summary>
        [MauiSetting(Name = "Backup_EncryptBackupFile", DefaultValue = true)]
        public static bool Backup_EncryptBackupFile { get; set; } = true;
        #endregion

        #region Localization
        /// <summary>
        /// Gets or sets the Localization_CultureCode
        /// </summary>
        [MauiSetting(Name = "Localization_CultureCode", DefaultValue = "")]
        public static string Localization_CultureCode { get; set; } = string.Empty;
        #endregion

        #region Privacy
        /// <summary>
        /// Gets or sets the Privacy_AcceptPrivacyPolicy. Set to <see langword="true"/> if the user has accepted the Privacy statement of PcC3d.
        /// </summary>
        [MauiSetting(Name = "Privacy_AcceptPrivacyPolicy", DefaultValue = false, SkipForExport = true)]
        public static bool Privacy_AcceptPrivacyPolicy { get; set; } = false;

        /// <summary>
        /// Gets or sets the Privacy_ShowPrivacySettings. Set to <see langword="true"/> if the apps shows options in settings.
        /// </summary>
        [MauiSetting(Name = "Privacy_ShowPrivacySettings", DefaultValue = true)]
        public static bool Privacy_ShowPrivacySettings { get; set; } = true;

        /// <summary>
        /// Gets or sets the Privacy_AllowCrashAnalytics. Set to <see langword="true"/> if the app is allowed to send crash reports (if implemented).
        /// </summary>
        [MauiSetting(Name = "Privacy_AllowCrashAnalytics", DefaultValue = true, SkipForExport = true)]
        public static bool Privacy_AllowCrashAnalytics { get; set; } = true;

        /// <summary>
        /// Gets or sets the Privacy_AllowAnalyticsData. Set to <see langword="true"/> if the app is allowed upload analytics data (e.g. used and navigation behaviour) in anonymized way (if implemented).
        /// </summary>
        [MauiSetting(Name = "Privacy_AllowAnalyticsData", DefaultValue = true, SkipForExport = true)]
        public static bool Privacy_AllowAnalyticsData { get; set; } = true;

        /// <summary>
        /// Gets or sets the Privacy_AllowPersonalizedAds. Set to <see langword="true"/> if the app is allowed to show personalized ads (if implemented).
        /// </summary>
        [MauiSetting(Name = "Privacy_AllowPersonalizedAds", DefaultValue = false, SkipForExport = true)]
        public static bool Privacy_AllowPersonalizedAds { get; set; } = false;

        /// <summary>
        /// Gets or sets the Privacy_AllowAppTracking. Set to <see langword="true"/> if the app is allowed to send tracking data (if implemented).
        /// </summary>
        [MauiSetting(Name = "Privacy_AllowAppTracking", DefaultValue = false, SkipForExport = true)]
        public static bool Privacy_AllowAppTracking { get; set; } = false;
        #endregion

        #region IDatabase
        /// <summary>
        /// Gets or sets the Database_FilePath
        /// </summary>
        [MauiSetting(Name = "Database_FilePath", DefaultValue = "db")]
        public static string Database_FilePath { get; set; } = "db";

        /// <summary>
        /// Gets or sets the Database_FileName
        /// </summary>
        [MauiSetting(Name = "Database_FileName", DefaultValue = "pcc3.db3")]
        public static string Database_FileName { get; set; } = "pcc3.db3";
        #endregion

        #region Demo
        /// <summary>
        /// Gets or sets the DemoMode_Enabled. 
        /// </summary>
        [MauiSetting(Name = "DemoMode_Enabled", DefaultValue = false, SkipForExport = true)]
        public static bool DemoMode_Enabled { get; set; } = false;
        #endregion

        #region Ads
        /// <summary>
        /// Gets or sets the Ads_InterstitialCounter
        /// </summary>
        [MauiSetting(Name = "Ads_InterstitialCounter", DefaultValue = 5)]
        public static int Ads_InterstitialCounter { get; set; } = 5;

        /// <summary>
        /// Gets or sets the Ads_AskForPersonalizedAds
        /// </summary>
        [MauiSetting(Name = "Ads_AskForPersonalizedAds", DefaultValue = true)]
        public static bool Ads_AskForPersonalizedAds { get; set; } = true;

        /// <summary>
        /// Gets or sets the Ads_ShowBannerAdTop
        /// </summary>
        [MauiSetting(Name = "Ads_ShowBannerAdTop", DefaultValue = false)]
        public static bool Ads_ShowBannerAdTop { get; set; } = false;
        #endregion

        #region Exporter
        /// <summary>
        /// Gets or sets the Exporter_FontSizeBody
        /// </summary>
        [MauiSetting(Name = "Exporter_FontSizeBody", DefaultValue = 10)]
        public static int Exporter_FontSizeBody { get; set; } = 10;

        /// <summary>
        /// Gets or sets the Exporter_FontSizeTableContent
        /// </summary>
        [MauiSetting(Name = "Exporter_FontSizeTableContent", DefaultValue = 8)]
        public static int Exporter_FontSizeTableContent { get; set; } = 8;

        /// <summary>
        /// Gets or sets the Exporter_FontSizeHeadline
        /// </summary>
        [MauiSetting(Name = "Exporter_FontSizeHeadline", DefaultValue = 22)]
        public static int Exporter_FontSizeHeadline { get; set; } = 22;
        #endregion

        #region Android
        /// <summary>
        /// Gets or sets the Android_DisableBackButton
        /// </summary>
        [MauiSetting(Name = "Android_DisableBackButton", DefaultValue = false)]
        public static bool Android_DisableBackButton { get; set; } = false;
        #endregion
    }

    // Firebase
    public partial class SettingsApp
    {
        /// <summary>
        /// Gets or sets the Firebase_Enable
        /// </summary>
        [MauiSetting(Name = "Firebase_Enable", DefaultValue = false, SkipForExport = true)]
        public static bool Firebase_Enable { get; set; } = false;
        /// <summary>
        /// Gets or sets the Firebase_FirstLogin
        /// </summary>
        [MauiSetting(Name = "Firebase_FirstLogin", DefaultValue = true, Secure = false)]
        public static bool Firebase_FirstLogin { get; set; } = true;
        /// <summary>
        /// Gets or sets the Firebase_AutoLogin
        /// </summary>
        [MauiSetting(Name = "Firebase_AutoLogin", DefaultValue = false, Secure = false)]
        public static bool Firebase_AutoLogin { get; set; } = false;
        /// <summary>
        /// Gets or sets the Firebase_SaveLogin
        /// </summary>
        [MauiSetting(Name = "Firebase_SaveLogin", DefaultValue = false, Secure = false)]
        public static bool Firebase_SaveLogin { get; set; } = false;
        /// <summary>
        /// Gets or sets the Firebase_PassPhrase
        /// </summary>
        [MauiSetting(Name = "Firebase_PassPhrase", DefaultValue = "", Secure = true)]
        public static string Firebase_PassPhrase { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the Firebase_Username
        /// </summary>
        [MauiSetting(Name = "Firebase_Username", DefaultValue = "", Secure = true, Encrypt = true, SkipForExport = true)]
        public static string Firebase_Username { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the Firebase_Password
        /// </summary>
        [MauiSetting(Name = "Firebase_Password", DefaultValue = "", Secure = true, Encrypt = true, SkipForExport = true)]
        public static string Firebase_Password { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the Firebase_AcceptFirebaseTermsOfService
        /// </summary>
        [MauiSetting(Name = "Firebase_AcceptFirebaseTermsOfService", DefaultValue = false, SkipForExport = true)]
        public static bool Firebase_AcceptFirebaseTermsOfService { get; set; } = false;
        /// <summary>
        /// Gets or sets the Firebase_AcceptFirebaseDataProcessing
        /// </summary>
        [MauiSetting(Name = "Firebase_AcceptFirebaseDataProcessing", DefaultValue = false, SkipForExport = true)]
        public static bool Firebase_AcceptFirebaseDataProcessing { get; set; } = false;
        /// <summary>
        /// Gets or sets the Firebase_AcceptFirebaseRealtimeDatabase
        /// </summary>
        [MauiSetting(Name = "Firebase_AcceptFirebaseRealtimeDatabase", DefaultValue = false, SkipForExport = true)]
        public static bool Firebase_AcceptFirebaseRealtimeDatabase { get; set; } = false;
        /// <summary>
        /// Gets or sets the Firebase_AcceptFirebaseDisclaimer
        /// </summary>
        [MauiSetting(Name = "Firebase_AcceptFirebaseDisclaimer", DefaultValue = false, SkipForExport = true)]
        public static bool Firebase_AcceptFirebaseDisclaimer { get; set; } = false;
    
    
    }


    // Debugger
    public partial class SettingsApp
    {
        /// <summary>
        /// Gets or sets the Debugger_EnableFileLogging
        /// </summary>
        [MauiSetting(Name = "Debugger_EnableFileLogging", DefaultValue = true)]
        public static bool Debugger_EnableFileLogging { get; set; } = true;

        /// <summary>
        /// Gets or sets the Debugger_FileLoggingPath
        /// </summary>
        [MauiSetting(Name = "Debugger_FileLoggingPath", DefaultValue = "")]
        public static string Debugger_FileLoggingPath { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Debugger_LogLevel, where 0 is all (and subsequent) logging, 1 is Debug (and higher), 2 is recommended and up to 5 for critical only logs, see <see href="https://learn.microsoft.com/en-us/dotnet/api/microsoft.extensions.logging.loglevel"/>
        /// </summary>
        [MauiSetting(Name = "Debugger_LogLevel", DefaultValue = 1)]
        public static int Debugger_LogLevel { get; set; } = 1;
    }

    // Calculator
    public partial class SettingsApp
    {
        /// <summary>
        /// Gets or sets the General_UseVolumeInsteadOfWeight. If <see langword="true"/> all data will be stated in volume instead of weight.
        /// </summary>
        [MauiSetting(Name = "General_UseVolumeInsteadOfWeight", DefaultValue = true)]
        public static bool General_UseVolumeInsteadOfWeight { get; set; } = true;

        #region Calculator
        /// <summary>
        /// Defines if the first row of the main interface is reduced while scrolling.
        /// </summary>
        [MauiSetting(Name = "Calculator_ReduceHeightOfFirstRowWhileScrolling", DefaultValue = true)]
        public static bool Calculator_ReduceHeightOfFirstRowWhileScrolling { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_AutomaticallySaveLastState. If <see langword="true"/> the app tries to remember the last selected values.
        /// </summary>
        [MauiSetting(Name = "Calculator_AutomaticallySaveLastState", DefaultValue = true)]
        public static bool Calculator_AutomaticallySaveLastState { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_ApplyTaxes. If <see langword="true"/> the app calculates with taxes.
        /// </summary>
        [MauiSetting(Name = "Calculator_ApplyTaxes", DefaultValue = true)]
        public static bool Calculator_ApplyTaxes { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_ApplyEnergyCosts. If <see langword="true"/> the app calculates with energy costs.
        /// </summary>
        [MauiSetting(Name = "Calculator_ApplyEnergyCosts", DefaultValue = false)]
        public static bool Calculator_ApplyEnergyCosts { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_ApplyCustomer. If <see langword="true"/> the app calculates with a default customer.
        /// </summary>
        [MauiSetting(Name = "Calculator_ApplyCustomer", DefaultValue = false)]
        public static bool Calculator_ApplyCustomer { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_ApplyWorksteps. If <see langword="true"/> the app calculates with workstep profiles.
        /// </summary>
        [MauiSetting(Name = "Calculator_ApplyWorksteps", DefaultValue = false)]
        public static bool Calculator_ApplyWorksteps { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_ApplyEnhancedMarginSettings. If <see langword="true"/> the app automatically excludes additional values from margin calculation.
        /// </summary>
        [MauiSetting(Name = "Calculator_ApplyEnhancedMarginSettings", DefaultValue = false)]
        public static bool Calculator_ApplyEnhancedMarginSettings { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_ApplyFailRate. If <see langword="true"/> the app calculates with a fail rate.
        /// </summary>
        [MauiSetting(Name = "Calculator_ApplyFailRate", DefaultValue = true)]
        public static bool Calculator_ApplyFailRate { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_ApplyHandlingFee. If <see langword="true"/> the app calculates with a handling fee.
        /// </summary>
        [MauiSetting(Name = "Calculator_ApplyHandlingFee", DefaultValue = true)]
        public static bool Calculator_ApplyHandlingFee { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_ApplyMargin. If <see langword="true"/> the app  calculates with a margin.
        /// </summary>
        [MauiSetting(Name = "Calculator_ApplyMargin", DefaultValue = true)]
        public static bool Calculator_ApplyMargin { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_ApplyHandlingFeePerFile. If <see langword="true"/> the apps calculates the handling fee not for each print job but for each file.
        /// </summary>
        [MauiSetting(Name = "Calculator_ApplyHandlingFeePerFile", DefaultValue = true)]
        public static bool Calculator_ApplyHandlingFeePerFile { get; set; } = true;
       
        /// <summary>
        /// Gets or sets the Calculator_ExcludeWorkstepsFromMarginCalculation. If <see langword="true"/> the margin of each print job will be calculated with the formula <code>Margin = (@sum) - ([costs] * (Margin% / 100))</code>.
        /// </summary>
        [MauiSetting(Name = "Calculator_ExcludeWorkstepsFromMarginCalculation", DefaultValue = false)]
        public static bool Calculator_ExcludeWorkstepsFromMarginCalculation { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_ExcludeHandlingFeeFromMarginCalculation.  If <see langword="true"/> the margin of each print job will be calculated with the formula <code>Margin = (@sum - [ExtraCosts]) - ([costs] * (Margin% / 100))</code>.
        /// </summary>
        [MauiSetting(Name = "Calculator_ExcludeHandlingFeeFromMarginCalculation", DefaultValue = false)]
        public static bool Calculator_ExcludeHandlingFeeFromMarginCalculation { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_ExcludePrinterCostsFromMarginCalculation. If <see langword="true"/> the margin of each print job will be calculated with the formula <code>Margin = (@sum) - ([costs] * (Margin% / 100))</code>.
        /// </summary>
        [MauiSetting(Name = "Calculator_ExcludePrinterCostsFromMarginCalculation", DefaultValue = false)]
        public static bool Calculator_ExcludePrinterCostsFromMarginCalculation { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_ExcludeMaterialCostsFromMarginCalculation. If <see langword="true"/> the margin of each print job will be calculated with the formula <code>Margin = ([sum] - [MaterialCosts]) - ([costs] * (Margin% / 100))</code>.
        /// </summary>
        [MauiSetting(Name = "Calculator_ExcludeMaterialCostsFromMarginCalculation", DefaultValue = false)]
        public static bool Calculator_ExcludeMaterialCostsFromMarginCalculation { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_ConfirmPageLeaving. If <see langword="true"/> the app shows a warning message if the user tries to leave the page.
        /// </summary>
        [MauiSetting(Name = "Calculator_ConfirmPageLeaving", DefaultValue = true)]
        public static bool Calculator_ConfirmPageLeaving { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_OverwriteCurrencySymbol. If <see langword="true"/> the app uses the value of <see cref= "Calculator_OverwriteCurrencyCulture"/> for  the currency.
        /// </summary>
        [MauiSetting(Name = "Calculator_OverwriteCurrencySymbol", DefaultValue = false)]
        public static bool Calculator_OverwriteCurrencySymbol { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_OverwriteNumberFormat. If <see langword="true"/> the apps replaces all separators within the UI with the 'general' one.
        /// </summary>
        [MauiSetting(Name = "Calculator_OverwriteNumberFormat", DefaultValue = false)]
        public static bool Calculator_OverwriteNumberFormat { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_OverwriteCurrencyCulture. To overwrite the appropriate currency a value has to be added, e.g. "de-DE" or "en-UK". Find a full list at <see href="https://learn.microsoft.com/de-de/openspecs/office_standards/ms-oe376/6c085406-a698-4e12-9d4d-c3b0ee3dbc4a"/>
        /// </summary>
        [MauiSetting(Name = "Calculator_OverwriteCurrencyCulture", DefaultValue = "")]
        public static string Calculator_OverwriteCurrencyCulture { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Calculator_UseAutoCompleteControls. If <see langword="true"/> the app shows auto complete controls for specific UI elements instead of dropdown menus.
        /// </summary>
        [MauiSetting(Name = "Calculator_UseAutoCompleteControls", DefaultValue = true)]
        public static bool Calculator_UseAutoCompleteControls { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_UseMultipleFileInput. If <see langword="true"/> the app allows the user to select multiple files for one print job setting.
        /// </summary>
        [MauiSetting(Name = "Calculator_UseMultipleFileInput", DefaultValue = false)]
        public static bool Calculator_UseMultipleFileInput { get; set; } = false;

        /// <summary>
        /// Gets or sets the Material_ShowAdditionalAttributes. If <see langword="true"/> the app shows additional UI elements (e.g. for production time factor). If <see langword="false"/> some options for availability checks etc. are disabled (opacity).
        /// </summary>
        [MauiSetting(Name = "Material_ShowAdditionalAttributes", DefaultValue = true)]
        public static bool Material_ShowAdditionalAttributes { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_AutosetProjectNameToDefault. If <see langword="true"/> the app sets a default project name automatically.
        /// </summary>
        [MauiSetting(Name = "Calculator_AutosetProjectNameToDefault", DefaultValue = true)]
        public static bool Calculator_AutosetProjectNameToDefault { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_AddIncrementalNumber. If <see langword="true"/> an consecutive number will be added automatically.
        /// </summary>
        [MauiSetting(Name = "Calculator_AddIncrementalNumber", DefaultValue = true)]
        public static bool Calculator_AddIncrementalNumber { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_AddTimeStamp. If <see langword="true"/> the app will add a timestamp to the project name and the export names.
        /// </summary>
        [MauiSetting(Name = "Calculator_AddTimeStamp", DefaultValue = true)]
        public static bool Calculator_AddTimeStamp { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_DefaultPrintJobName
        /// </summary>
        [MauiSetting(Name = "Calculator_DefaultPrintJobName", DefaultValue = "")]
        public static string Calculator_DefaultPrintJobName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Calculator_IncrementalNumber
        /// </summary>
        [MauiSetting(Name = "Calculator_IncrementalNumber", DefaultValue = 1)]
        public static int Calculator_IncrementalNumber { get; set; } = 1;

        /// <summary>
        /// Gets or sets the Calculator_Margin
        /// </summary>
        [MauiSetting(Name = "Calculator_Margin", DefaultValue = 50.0d)]
        public static double Calculator_Margin { get; set; } = 50.0;

        /// <summary>
        /// Gets or sets the Calculator_TaxRate
        /// </summary>
        [MauiSetting(Name = "Calculator_TaxRate", DefaultValue = 19.0d)]
        public static double Calculator_TaxRate { get; set; } = 19.0;

        /// <summary>
        /// Gets or sets the Calculator_EnergyPrice
        /// </summary>
        [MauiSetting(Name = "Calculator_EnergyPrice", DefaultValue = 0.3)]
        public static double Calculator_EnergyPrice { get; set; } = 0.3;

        /// <summary>
        /// Gets or sets the Calculator_FailRate
        /// </summary>
        [MauiSetting(Name = "Calculator_FailRate", DefaultValue = 5.0d)]
        public static double Calculator_FailRate { get; set; } = 5.0;

        /// <summary>
        /// Gets or sets the Calculator_PowerLevel
        /// </summary>
        [MauiSetting(Name = "Calculator_PowerLevel", DefaultValue = 75.0d)]
        public static double Calculator_PowerLevel { get; set; } = 75.0;

        /// <summary>
        /// Gets or sets the Calculator_HandlingFee
        /// </summary>
        [MauiSetting(Name = "Calculator_HandlingFee", DefaultValue = 0.0d)]
        public static double Calculator_HandlingFee { get; set; } = 0.0;

        /// <summary>
        /// Gets or sets the Calculator_Quantity
        /// </summary>
        [MauiSetting(Name = "Calculator_Quantity", DefaultValue = 1)]
        public static int Calculator_Quantity { get; set; } = 1;

        /// <summary>
        /// Gets or sets the Calculator_LastMaterialId
        /// </summary>
        [MauiSetting(Name = "Calculator_LastMaterialId", DefaultValue = "00000000-0000-0000-0000-000000000000")]
        public static string Calculator_LastMaterialId { get; set; } = "00000000-0000-0000-0000-000000000000";

        /// <summary>
        /// Gets or sets the Calculator_LastPrinterId
        /// </summary>
        [MauiSetting(Name = "Calculator_LastPrinterId", DefaultValue = "00000000-0000-0000-0000-000000000000")]
        public static string Calculator_LastPrinterId { get; set; } = "00000000-0000-0000-0000-000000000000";

        /// <summary>
        /// Gets or sets the Calculator_LastCustomerId
        /// </summary>
        [MauiSetting(Name = "Calculator_LastCustomerId", DefaultValue = "00000000-0000-0000-0000-000000000000")]
        public static string Calculator_LastCustomerId { get; set; } = "00000000-0000-0000-0000-000000000000";

        /// <summary>
        /// Gets or sets the Calculator_LastCalculationProfileId
        /// </summary>
        [MauiSetting(Name = "Calculator_LastCalculationProfileId", DefaultValue = "00000000-0000-0000-0000-000000000000")]
        public static string Calculator_LastCalculationProfileId { get; set; } = "00000000-0000-0000-0000-000000000000";

        /// <summary>
        /// Gets or sets the Calculator_PrintFile_PreferredInputMethod
        /// </summary>
        [MauiSetting(Name = "Calculator_PrintFile_PreferredInputMethod", DefaultValue = "All")]
        public static string Calculator_PrintFile_PreferredInputMethod { get; set; } = string.Empty;
        
        /// <summary>
        /// Gets or sets the Calculator_PrintFile_ShowInputSelection
        /// </summary>
        [MauiSetting(Name = "Calculator_PrintFile_ShowInputSelection", DefaultValue = true)]
        public static bool Calculator_PrintFile_ShowInputSelection { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_ProjectNameFormat. The format will be added for each export and for the reports if used. Available formats in curly brackets ({}) are: <strong>name, id, timestamp, filename</strong>.
        /// </summary>
        [MauiSetting(Name = "Calculator_ProjectNameFormat", DefaultValue = "{name} {id} {timestamp}")]
        public static string Calculator_ProjectNameFormat { get; set; } = string.Empty;
        #endregion

        #region Exporter
        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyName
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyName", DefaultValue = "", Secure = true, Encrypt = true)]
        public static string Calculator_Export_CompanyName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyAddress
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyAddress", DefaultValue = "", Secure = true, Encrypt = true)]
        public static string Calculator_Export_CompanyAddress { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyCity
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyCity", DefaultValue = "", Secure = true, Encrypt = true)]
        public static string Calculator_Export_CompanyCity { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyZipCode
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyZipCode", DefaultValue = "", Secure = true, Encrypt = true)]
        public static string Calculator_Export_CompanyZipCode { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyVAT
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyVAT", DefaultValue = "", Secure = true, Encrypt = true)]
        public static string Calculator_Export_CompanyVAT { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyPhone
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyPhone", DefaultValue = "", Secure = true, Encrypt = true)]
        public static string Calculator_Export_CompanyPhone { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyFax
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyFax", DefaultValue = "", Secure = true, Encrypt = true)]
        public static string Calculator_Export_CompanyFax { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyMail
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyMail", DefaultValue = "", Secure = true, Encrypt = true)]
        public static string Calculator_Export_CompanyMail { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyWebsite
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyWebsite", DefaultValue = "", Secure = true, Encrypt = true)]
        public static string Calculator_Export_CompanyWebsite { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyAddPhoneNumber
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyAddPhoneNumber", DefaultValue = false)]
        public static bool Calculator_Export_CompanyAddPhoneNumber { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyAddFaxNumber
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyAddFaxNumber", DefaultValue = false)]
        public static bool Calculator_Export_CompanyAddFaxNumber { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyAddEmail
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyAddEmail", DefaultValue = false)]
        public static bool Calculator_Export_CompanyAddEmail { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyAddWebsite
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyAddWebsite", DefaultValue = false)]
        public static bool Calculator_Export_CompanyAddWebsite { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyAddVatId
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyAddVatId", DefaultValue = false)]
        public static bool Calculator_Export_CompanyAddVatId { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyAddLogo
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyAddLogo", DefaultValue = false)]
        public static bool Calculator_Export_CompanyAddLogo { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyLogoWidth
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyLogoWidth", DefaultValue = 250)]
        public static int Calculator_Export_CompanyLogoWidth { get; set; } = 250;

        /// <summary>
        /// Gets or sets the Calculator_Export_CompanyLogoUriString
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_CompanyLogoUriString", DefaultValue = "")]
        public static string Calculator_Export_CompanyLogoUriString { get; set; } = string.Empty;
        
        /// <summary>
        /// Gets or sets the Calculator_Export_AddDetailedCostBreakdown
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_AddDetailedCostBreakdown", DefaultValue = true)]
        public static bool Calculator_Export_AddDetailedCostBreakdown { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_Export_AddAttribution
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_AddAttribution", DefaultValue = true)]
        public static bool Calculator_Export_AddAttribution { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_Export_ShowMarginOnCustomerExports
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_ShowMarginOnCustomerExports", DefaultValue = false)]
        public static bool Calculator_Export_ShowMarginOnCustomerExports { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_Export_AddExtendedCalcReportPage
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_AddExtendedCalcReportPage", DefaultValue = true)]
        public static bool Calculator_Export_AddExtendedCalcReportPage { get; set; } = true;
    
        /// <summary>
        /// Gets or sets the Calculator_Export_AddExtendedCalcPage
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_AddExtendedCalcPage", DefaultValue = true)]
        public static bool Calculator_Export_AddExtendedCalcPage { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_Export_AddFileList
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_AddFileList", DefaultValue = true)]
        public static bool Calculator_Export_AddFileList { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_Export_AddCompanyInfo
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_AddCompanyInfo", DefaultValue = false)]
        public static bool Calculator_Export_AddCompanyInfo { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculator_Export_AddDate
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_AddDate", DefaultValue = true)]
        public static bool Calculator_Export_AddDate { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculator_Export_AddDiagram
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_AddDiagram", DefaultValue = true)]
        public static bool Calculator_Export_AddDiagram { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calcualtor_Export_AddCustomer
        /// </summary>
        [MauiSetting(Name = "Calculator_Export_AddCustomer", DefaultValue = false)]
        public static bool Calculator_Export_AddCustomer { get; set; } = false;
        #endregion

        #region Additional
        /// <summary>
        /// Gets or sets the Calculator_ApplyProcedureSpecificAdditions
        /// </summary>
        [MauiSetting(Name = "Calculator_ApplyProcedureSpecificAdditions", DefaultValue = true)]
        public static bool Calculator_ApplyProcedureSpecificAdditions { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculation_Filament_ApplyNozzleWearCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Filament_ApplyNozzleWearCosts", DefaultValue = true)]
        public static bool Calculation_Filament_ApplyNozzleWearCosts { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculation_Filament_NozzleReplacementCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Filament_NozzleReplacementCosts", DefaultValue = 30.0d)]
        public static double Calculation_Filament_NozzleReplacementCosts { get; set; } = 30.0d;

        /// <summary>
        /// Gets or sets the Calculation_Filament_NozzleWearFactorPerPrintJob
        /// </summary>
        [MauiSetting(Name = "Calculation_Filament_NozzleWearFactorPerPrintJob", DefaultValue = 1.0d)]
        public static double Calculation_Filament_NozzleWearFactorPerPrintJob { get; set; } = 1.0d;

        /// <summary>
        /// Gets or sets the Calculation_Filament_ApplyPrintSheetWearCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Filament_ApplyPrintSheetWearCosts", DefaultValue = true)]
        public static bool Calculation_Filament_ApplyPrintSheetWearCosts { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculation_Filament_PrintSheetReplacementCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Filament_PrintSheetReplacementCosts", DefaultValue = 40.0d)]
        public static double Calculation_Filament_PrintSheetReplacementCosts { get; set; } = 40.0d;

        /// <summary>
        /// Gets or sets the Calculation_Filament_PrintSheetWearFactorPerPrintJob
        /// </summary>
        [MauiSetting(Name = "Calculation_Filament_PrintSheetWearFactorPerPrintJob", DefaultValue = 1.0d)]
        public static double Calculation_Filament_PrintSheetWearFactorPerPrintJob { get; set; } = 1.0d;

        /// <summary>
        /// Gets or sets the Calculation_Filament_ApplyMultiMaterialCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Filament_ApplyMultiMaterialCosts", DefaultValue = false)]
        public static bool Calculation_Filament_ApplyMultiMaterialCosts { get; set; } = false;

        /// <summary>
        /// Gets or sets the Calculation_Filament_MultiMaterialChangeCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Filament_MultiMaterialChangeCosts", DefaultValue = 1.0d)]
        public static double Calculation_Filament_MultiMaterialChangeCosts { get; set; } = 1.0d;

        /// <summary>
        /// Gets or sets the Calculation_Filament_MultiMaterialChangesPerPrint
        /// </summary>
        [MauiSetting(Name = "Calculation_Filament_MultiMaterialChangesPerPrint", DefaultValue = 1.0d)]
        public static double Calculation_Filament_MultiMaterialChangesPerPrint { get; set; } = 1.0d;

        /// <summary>
        /// Gets or sets the Calculation_Filament_MultiMaterialAllSelectetMaterialsAreUsed
        /// </summary>
        [MauiSetting(Name = "Calculation_Filament_MultiMaterialAllSelectetMaterialsAreUsed", DefaultValue = true)]
        public static bool Calculation_Filament_MultiMaterialAllSelectetMaterialsAreUsed { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculation_Resin_ApplyGlovesCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_ApplyGlovesCosts", DefaultValue = true)]
        public static bool Calculation_Resin_ApplyGlovesCosts { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculation_Resin_GlovesPerPrintJob
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_GlovesPerPrintJob", DefaultValue = 2.0d)]
        public static double Calculation_Resin_GlovesPerPrintJob { get; set; } = 2.0d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_GlovesInPackage
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_GlovesInPackage", DefaultValue = 100.0d)]
        public static double Calculation_Resin_GlovesInPackage { get; set; } = 100.0d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_GlovesPackagePrice
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_GlovesPackagePrice", DefaultValue = 30.0d)]
        public static double Calculation_Resin_GlovesPackagePrice { get; set; } = 30.0d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_ApplyFilterCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_ApplyFilterCosts", DefaultValue = true)]
        public static bool Calculation_Resin_ApplyFilterCosts { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculation_Resin_FiltersPerPrintJob
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_FiltersPerPrintJob", DefaultValue = 1.0d)]
        public static double Calculation_Resin_FiltersPerPrintJob { get; set; } = 1.0d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_FiltersInPackage
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_FiltersInPackage", DefaultValue = 150.0d)]
        public static double Calculation_Resin_FiltersInPackage { get; set; } = 150.0d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_FiltersPackagePrice
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_FiltersPackagePrice", DefaultValue = 20.0d)]
        public static double Calculation_Resin_FiltersPackagePrice { get; set; } = 20.0d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_ApplyWashingCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_ApplyWashingCosts", DefaultValue = true)]
        public static bool Calculation_Resin_ApplyWashingCosts { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculation_Resin_IsopropanolContainerContent
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_IsopropanolContainerContent", DefaultValue = 5.0d)]
        public static double Calculation_Resin_IsopropanolContainerContent { get; set; } = 5.0d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_IsopropanolContainerPrice
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_IsopropanolContainerPrice", DefaultValue = 40.0d)]
        public static double Calculation_Resin_IsopropanolContainerPrice { get; set; } = 40.0d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_IsopropanolPerPrintJob
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_IsopropanolPerPrintJob", DefaultValue = 0.25d)]
        public static double Calculation_Resin_IsopropanolPerPrintJob { get; set; } = 0.25d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_ApplyCuringCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_ApplyCuringCosts", DefaultValue = true)]
        public static bool Calculation_Resin_ApplyCuringCosts { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculation_Resin_CuringDurationInMinutes
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_CuringDurationInMinutes", DefaultValue = 10.0d)]
        public static double Calculation_Resin_CuringDurationInMinutes { get; set; } = 10.0d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_CuringCostsPerHour
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_CuringCostsPerHour", DefaultValue = 5.0d)]
        public static double Calculation_Resin_CuringCostsPerHour { get; set; } = 5.0d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_ApplyResinTankWearCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_ApplyResinTankWearCosts", DefaultValue = true)]
        public static bool Calculation_Resin_ApplyResinTankWearCosts { get; set; } = true;

        /// <summary>
        /// Gets or sets the Calculation_Resin_ResinTankReplacementCosts
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_ResinTankReplacementCosts", DefaultValue = 50.0d)]
        public static double Calculation_Resin_ResinTankReplacementCosts { get; set; } = 50.0d;

        /// <summary>
        /// Gets or sets the Calculation_Resin_ResinTankWearFactorPerPrintJob
        /// </summary>
        [MauiSetting(Name = "Calculation_Resin_ResinTankWearFactorPerPrintJob", DefaultValue = 1.0d)]
        public static double Calculation_Resin_ResinTankWearFactorPerPrintJob { get; set; } = 1.0d;

        /// <summary>
        /// Gets or sets the Calculation_Powder_ApplyRefreshing
        /// </summary>
        [MauiSetting(Name = "Calculation_Powder_ApplyRefreshing", DefaultValue = true)]
        public static bool Calculation_Powder_ApplyRefreshing { get; set; } = true;
        #endregion

        #region LexOffice
        /// <summary>
        /// Gets or sets the LexOffice_EnableSync
        /// </summary>
        [MauiSetting(Name = "LexOffice_EnableSync", DefaultValue = false)]
        public static bool LexOffice_EnableSync { get; set; } = false;

        /// <summary>
        /// Gets or sets the LexOffice_AccessToken
        /// </summary>
        [MauiSetting(Name = "LexOffice_AccessToken", DefaultValue = "", Secure = true, Encrypt = true)]
        public static string LexOffice_AccessToken { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the LexOffice_AutoSyncOnStartup
        /// </summary>
        [MauiSetting(Name = "LexOffice_AutoSyncOnStartup", DefaultValue = false)]
        public static bool LexOffice_AutoSyncOnStartup { get; set; } = false;

        /// <summary>
        /// Gets or sets the LexOffice_SyncCustomers
        /// </summary>
        [MauiSetting(Name = "LexOffice_SyncCustomers", DefaultValue = false)]
        public static bool LexOffice_SyncCustomers { get; set; } = false;

        /// <summary>
        /// Gets or sets the LexOffice_SyncVendors
        /// </summary>
        [MauiSetting(Name = "LexOffice_SyncVendors", DefaultValue = false)]
        public static bool LexOffice_SyncVendors { get; set; } = false;
        #endregion

        #region SevDesk
        /// <summary>
        /// Gets or sets the SevDesk_EnableSync
        /// </summary>
        [MauiSetting(Name = "SevDesk_EnableSync", DefaultValue = false)]
        public static bool SevDesk_EnableSync { get; set; } = false;

        /// <summary>
        /// Gets or sets the SevDesk_AccessToken
        /// </summary>
        [MauiSetting(Name = "SevDesk_AccessToken", DefaultValue = "", Secure = true, Encrypt = true)]
        public static string SevDesk_AccessToken { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the SevDesk_AutoSyncOnStartup
        /// </summary>
        [MauiSetting(Name = "SevDesk_AutoSyncOnStartup", DefaultValue = false)]
        public static bool SevDesk_AutoSyncOnStartup { get; set; } = false;

        /// <summary>
        /// Gets or sets the SevDesk_SyncCustomers
        /// </summary>
        [MauiSetting(Name = "SevDesk_SyncCustomers", DefaultValue = false)]
        public static bool SevDesk_SyncCustomers { get; set; } = false;

        /// <summary>
        /// Gets or sets the SevDesk_SyncVendors
        /// </summary>
        [MauiSetting(Name = "SevDesk_SyncVendors", DefaultValue = false)]
        public static bool SevDesk_SyncVendors { get; set; } = false;
        #endregion
    }

    // Printserver
    public partial class SettingsApp
    {
        /// <summary>
        /// Gets or sets the OctoPrintServers
        /// </summary>
        [MauiSetting(Name = "OctoPrintServers", DefaultValue = "")]
        public static string OctoPrintServers { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the RepetierProServers
        /// </summary>
        [MauiSetting(Name = "RepetierProServers", DefaultValue = "")]
        public static string RepetierProServers { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the MoonrakerClients
        /// </summary>
        [MauiSetting(Name = "MoonrakerClients", DefaultValue = "")]
        public static string MoonrakerClients { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Print3dClients
        /// </summary>
        [MauiSetting(Name = "Print3dClients", DefaultValue = "")]
        public static string Print3dClients { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the PrintServer_LastUsedServer
        /// </summary>
        [MauiSetting(Name = "PrintServer_LastUsedServer", DefaultValue = "00000000-0000-0000-0000-000000000000")]
        public static string PrintServer_LastUsedServer { get; set; } = string.Empty;

        #region OctoPrint
        /// <summary>
        /// Gets or sets the OctoPrint_ShowLegalNote
        /// </summary>
        [MauiSetting(Name = "OctoPrint_ShowLegalNote", DefaultValue = true)]
        public static bool OctoPrint_ShowLegalNote { get; set; } = true;

        /// <summary>
        /// Gets or sets the OctoPrint_ExpandExtendedView
        /// </summary>
        [MauiSetting(Name = "OctoPrint_ExpandExtendedView", DefaultValue = true)]
        public static bool OctoPrint_ExpandExtendedView { get; set; } = true;

        /// <summary>
        /// Gets or sets the OctoPrint_LastUsedServer
        /// </summary>
        [MauiSetting(Name = "OctoPrint_LastUsedServer", DefaultValue = "00000000-0000-0000-0000-000000000000")]
        public static string OctoPrint_LastUsedServer { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the OctoPrint_LastUsedPrinter
        /// </summary>
        [MauiSetting(Name = "OctoPrint_LastUsedPrinter", DefaultValue = "")]
        public static string OctoPrint_LastUsedPrinter { get; set; } = string.Empty;

        #endregion

        #region RepetierServerPro
        /// <summary>
        /// Gets or sets the RepetierServerPro_ShowLegalNote
        /// </summary>
        [MauiSetting(Name = "RepetierServerPro_ShowLegalNote", DefaultValue = true)]
        public static bool RepetierServerPro_ShowLegalNote { get; set; } = true;

        /// <summary>
        /// Gets or sets the RepetierServerPro_ExpandExtendedView
        /// </summary>
        [MauiSetting(Name = "RepetierServerPro_ExpandExtendedView", DefaultValue = true)]
        public static bool RepetierServerPro_ExpandExtendedView { get; set; } = true;

        /// <summary>
        /// Gets or sets the RepetierServerPro_LastUsedServer
        /// </summary>
        [MauiSetting(Name = "RepetierServerPro_LastUsedServer", DefaultValue = "00000000-0000-0000-0000-000000000000")]
        public static string RepetierServerPro_LastUsedServer { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the RepetierServerPro_LastUsedPrinter
        /// </summary>
        [MauiSetting(Name = "RepetierServerPro_LastUsedPrinter", DefaultValue = "")]
        public static string RepetierServerPro_LastUsedPrinter { get; set; } = string.Empty;
        #endregion

        #region Moonraker
        /// <summary>
        /// Gets or sets the Moonraker_ShowLegalNote
        /// </summary>
        [MauiSetting(Name = "Moonraker_ShowLegalNote", DefaultValue = true)]
        public static bool Moonraker_ShowLegalNote { get; set; } = true;

        /// <summary>
        /// Gets or sets the Moonraker_ExpandExtendedView
        /// </summary>
        [MauiSetting(Name = "Moonraker_ExpandExtendedView", DefaultValue = true)]
        public static bool Moonraker_ExpandExtendedView { get; set; } = true;

        /// <summary>
        /// Gets or sets the Moonraker_LastUsedServer
        /// </summary>
        [MauiSetting(Name = "Moonraker_LastUsedServer", DefaultValue = "00000000-0000-0000-0000-000000000000")]
        public static string Moonraker_LastUsedServer { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Moonraker_LastUsedPrinter
        /// </summary>
        [MauiSetting(Name = "Moonraker_LastUsedPrinter", DefaultValue = "")]
        public static string Moonraker_LastUsedPrinter { get; set; } = string.Empty;
        #endregion
    }

    // Methods
    public partial class SettingsApp
    {
        /// <summary>
        /// Returns a fresh instance whose instance members are filled from the stored settings. The
        /// static properties of this class are not changed by making the copy.
        /// </summary>
        public static SettingsApp Copy()
        {
            SettingsApp copy = new();
            // Both arguments are null, so the loader runs with no serializer context and no
            // passphrase.
            copy.LoadObjectSettings(null, null);
            return copy;
        }

        /// <summary>
        /// Turns a stored passphrase into the one used for settings encryption. Result: null when
        /// the passphrase is null or empty or decryption fails; the passphrase as given when the
        /// hash is null or empty; otherwise the decrypted text.
        /// </summary>
        public static string? TryDecryptPassphrase(string? passphrase, string? hashedPassword)
        {
            try
            {
                // Null and empty passphrases both give null. Callers treat that as "no passphrase"
                // instead of an empty key.
                if (!string.IsNullOrEmpty(passphrase))
                {
                    // Defaults to the input so that the "no hash" path returns it unchanged.
                    string? pass = passphrase;
                    // With no hashed password there is no salt to derive, so the passphrase is
                    // used as given rather than decrypted.
                    if (!string.IsNullOrEmpty(hashedPassword))
                    {
                        // The stored passphrase is Base64 ciphertext. It is decrypted with a salt
                        // taken from the hex form of the hashed password, and 256 is passed as the
                        // key size. Both values must come from the same pair that encrypted it, or
                        // decryption throws and the catch below returns null.
                        pass = TelmeNia
                            .Shared
                            .Core
                            .Utilities
                            .EncryptionManager
                            .DecryptStringFromBase64String(
                                passphrase,
                                TelmeNia
                                    .Shared
                                    .Core
                                    .Utilities
                                    .EncryptionManager
                                        .GetSaltFromHexString(hashedPassword),
                                256);
                    }
                    // Reached on both the plain path and the decrypted path.
                    return pass;
                }
                else return null;
            }
            catch (Exception)
            {
                // Any failure, such as bad Base64, a wrong salt or a wrong key, gives null rather
                // than an exception. Callers then go on with a null passphrase.
                return null;
            }
        }

        /// <summary>
        /// Loads settings encrypted when a passphrase is given, otherwise through the plain load.
        /// The serializer context is passed only on the encrypted path. Exceptions from either path
        /// are caught here, so a failed load leaves the current static values in place and the
        /// caller is not told.
        /// </summary>
        public static async Task LoadSettingsEncryptedAsync(string? passphrase, string? hashedPassword, JsonSerializerContext? context)
        {
            try
            {
                // The check is on the raw passphrase, not the decrypted one. A passphrase that
                // fails to decrypt still takes the encrypted path, with a null key.
                if (!string.IsNullOrEmpty(passphrase))
                {
                    // May be null here (see TryDecryptPassphrase). The null goes straight into the
                    // load call.
                    string? pass = TryDecryptPassphrase(passphrase, hashedPassword);
                    // The decrypted passphrase, not the stored one, is handed to the loader.
                    await SettingsApp.LoadSettingsAsync(context, pass);
                }
                else
                {
                    // Synchronous load, used when no passphrase is supplied.
                    SettingsApp.LoadSettings();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Mirror of the load method for saving: encrypted save when a passphrase is given, plain
        /// save otherwise. Failures are caught and dropped.
        /// </summary>
        public static async Task SaveSettingsEncryptedAsync(string? passphrase, string? hashedPassword)
        {
            try
            {
                // As in the load method, only the raw passphrase decides the path.
                if (!string.IsNullOrEmpty(passphrase))
                {
                    // Must use the same passphrase and hash pair as the matching load, or data
                    // saved here cannot be read back.
                    string? pass = TryDecryptPassphrase(passphrase, hashedPassword);
                    // No serializer context is passed on save, unlike the load method.
                    await SettingsApp.SaveSettingsAsync(null, pass);

                    // Cleared only after the awaited save returns. If the save throws, the flag
                    // stays set. The plain branch below does not touch it.
                    SettingsChanged = false;
                }
                else
                {
                    // Plain save path. SettingsChanged is left as it was.
                    SaveSettings();
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
