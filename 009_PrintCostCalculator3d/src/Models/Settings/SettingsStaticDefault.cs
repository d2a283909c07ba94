/*
 * Supplies the built-in default values for the app's settings: window size, links, privacy and ad
 * switches, calculator rates and add-on costs, backup choices, export layout, printer-host ports,
 * and where the SQLite database lives and how it is opened. Most members are const, so their
 * values are copied into each caller at build time, and changing one means rebuilding every
 * project that reads it. The static properties and readonly fields are evaluated at run time
 * instead. The three collection properties are created once per process, and each returns the same
 * mutable instance on every read, so a caller that edits one changes it for every other reader.
 */
using TelmeNia.Shared.Core;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.SQLite;
using PrintCostCalculator3d.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.Models.Settings;

/// <summary>
/// Holds no per-user state: every value is either fixed at build time or set once when the type's
/// static members are initialized.
/// </summary>
public static class SettingsStaticDefault
{
    #region Static
    /// <summary>
    /// static readonly rather than const, so callers read the value at run time instead of baking
    /// it in. A width of 1280 against a height of 720 is a 16:9 shape.
    /// </summary>
    public static readonly double MinimumWindowHeight = 720;
    public static readonly double MinimumWindowWidth = 1280;

    /// <summary>
    /// Holds the same text as PrivacyPolicyUri in the Privacy region, but the two are separate
    /// constants, so editing one leaves the other unchanged.
    /// </summary>
    public const string PrivacyPolicyUrl = "https://vendor.example/datenschutz/pp-3d-druckkosten-kalkulator-app/";
    public const string SupportUrl = "https://vendor.example/kontakt";
    public const string DocumentationUrl = "https://vendor.example/docs/programmieren/net-maui-basis-applikation-app-template/";
    public const string ShopUrl = "https://vendor.example/produkt/net-maui-app-template/";
    public const string AuthorUrl = "https://vendor.example";
    public const string RepositoryUrl = "https://code.example/vendor/MauiAppBasement/";
    public const string ChanglogUrl = "https://code.example/vendor/MauiAppBasement/releases";
    public const string FacebookUrl = "https://social.example/vendor";
    public const string InstagramUrl = "https://photos.example/vendor/";
    public const string PatreonUrl = "https://donate.example/vendor";
    #endregion

    #region App
    public const string App_UpdateUri = "https://vendor.example/";
    #endregion

    #region Cloud
    public const bool Cloud_EnableSync = false;
    #endregion

    #region Ads
    public const bool Ads_ShowPersonalizedAds = false;
    public const bool Ads_ShowBannerAdTop = false;
    /// <summary>
    /// Plain count with no unit attached here, so any code reading it decides what is being
    /// counted.
    /// </summary>
    public const int Ads_InterstitialAdCounter = 5;
    #endregion

    #region AppConfig
    public const bool App_IsBeta = true;
    public const bool App_IsOpenSource = false;
    public const bool App_IsLightVersion = true;
    public const string App_SupportMail = "support@vendor.example";
    public const string App_Secret = "YOUR_APP_SECRET";
    /// <summary>
    /// A relative path written with backslashes in a verbatim string. Unlike DatabasePath, it is
    /// not assembled with Path.Combine, so its separators are literal characters.
    /// </summary>
    public const string App_EndUserLicenseAgreementFilePath = @"Resources\EULA\eula-3d-print-cost-calcualtor-english.txt";
    public const string App_ShopUri = "https://vendor.example/produkt/3d-druckkosten-kalkulator-3-0-nextgen-multiplattform/";
    public const bool App_EnableEncryption = true;
    public const int App_DefaultWaitTime = 50;
    #endregion

    #region Privacy
    /// <summary>
    /// Separate constant with the same value as PrivacyPolicyUrl in the Static region.
    /// </summary>
    public const string PrivacyPolicyUri = "https://vendor.example/datenschutz/pp-3d-druckkosten-kalkulator-app/";

    public const bool Privacy_ShowPrivacySettings = true;
    public const bool Privacy_AllowCrashAnalytics = true;
    public const bool Privacy_AllowAnalyticsData = true;
    public const bool Privacy_AllowPersonalizedAds = false;
    public const bool Privacy_AllowAppTracking = false;
    public const bool Privacy_ConsentAppTrackingNeeded = true;
    #endregion

    #region Localization
    public const string Localization_Default = "";
    #endregion

    #region Themes

    public const bool General_UseDarkTheme = true;
    public const string Theme_PrimaryThemeColor = "";
    public const bool Theme_AutoTabletMode = false;
    public const bool Theme_EnableTabletModeManually = true;
    #endregion

    #region General
    public const bool DemoMode_Enabled = false;
    public const bool General_UseDeviceSettings = true;
    public const bool General_showPrintProgressInTitleView = true;
    public const bool General_RefreshOnAppearing = true;
    public const bool General_ShowWikiUris = true;
    public const bool General_ShowTitlesInBar = false;
    public const bool General_UseButtonInputForCalculator = true;
    public const bool General_UseVolumeInsteadOfWeight = true;
    public const bool General_ExpandTopView = false;
    public const bool General_KeepFlyoutOpen = false;
    public const bool General_WelcomWindowShown = false;
    public const bool General_ShowDocumentationTooltips = true;
    /// <summary>
    /// Twenty-six colour chips, built once for the process. The first ten come from hex text and
    /// the rest from named Colors entries. Because the property returns the same List each time,
    /// adding or removing chips through it alters the default palette for all later readers.
    /// </summary>
    public static List<ColorPickerElement> DefaultColors { get; } =
    [
        new()
        {
            // The Name text carries a leading '#', while FromArgb receives the same six digits
            // without it, so both must be edited together when a chip changes. The named-colour
            // chips instead derive Name from ToHex() of the colour itself, which keeps those pairs
            // in step automatically.
            Name = "#E6E2AF",
            ChipColor = Color.FromArgb("E6E2AF"),
        },

        new()
        {
            Name = "#225378",
            ChipColor = Color.FromArgb("225378"),
        },

        new()
        {
            Name = "#1695A3",
            ChipColor = Color.FromArgb("1695A3"),
        },

        new()
        {
            Name = "#468966",
            ChipColor = Color.FromArgb("468966"),
        },

        new()
        {
            Name = "#2C3E50",
            ChipColor = Color.FromArgb("2C3E50"),
        },

        new()
        {
            Name = "#E74C3C",
            ChipColor = Color.FromArgb("E74C3C"),
        },

        new()
        {
            Name = "#FF6138",
            ChipColor = Color.FromArgb("FF6138"),
        },

        new()
        {
            Name = "#00A388",
            ChipColor = Color.FromArgb("00A388"),
        },

        new()
        {
            Name = "#3E606F",
            ChipColor = Color.FromArgb("3E606F"),
        },

        new()
        {
            Name = "#D1DBBD",
            ChipColor = Color.FromArgb("D1DBBD"),
        },

        new()
        {
            Name = Colors.Black.ToHex(),
            ChipColor = Colors.Black,
        },
        new()
        {
            Name = Colors.White.ToHex(),
            ChipColor = Colors.White,
        },
        new()
        {
            Name = Colors.Gray.ToHex(),
            ChipColor = Colors.Gray,
        },
        new()
        {
            Name = Colors.Brown.ToHex(),
            ChipColor = Colors.Brown,
        },
        new()
        {
            Name = Colors.Green.ToHex(),
            ChipColor = Colors.Green,
        },

        new()
        {
            Name = Colors.Red.ToHex(),
            ChipColor = Colors.Red,
        },
        new()
        {
            Name = Colors.Orange.ToHex(),
            ChipColor = Colors.Orange,
        },
        new()
        {
            Name = Colors.Blue.ToHex(),
            ChipColor = Colors.Blue,
        },
        new()
        {
            Name = Colors.LightGray.ToHex(),
            ChipColor = Colors.LightGray,
        },
        new()
        {
            Name = Colors.Teal.ToHex(),
            ChipColor = Colors.Teal,
        },
        new()
        {
            Name = Colors.Purple.ToHex(),
            ChipColor = Colors.Purple,
        },
        new()
        {
            Name = Colors.Pink.ToHex(),
            ChipColor = Colors.Pink,
        },
        new()
        {
            Name = Colors.Beige.ToHex(),
            ChipColor = Colors.Beige,
        },
        new()
        {
            Name = Colors.Violet.ToHex(),
            ChipColor = Colors.Violet,
        },
        new()
        {
            Name = Colors.Silver.ToHex(),
            ChipColor = Colors.Silver,
        },
        new()
        {
            Name = Colors.Gold.ToHex(),
            ChipColor = Colors.Gold,
        },
    ];
    #endregion

    #region TitleBar
    public const bool TitleBar_Enable = true;
    public const bool TitleBar_SearchBar_Enable = false;
    #endregion

    #region Firebase
    public const bool Firebase_Enable = false;
    public const bool Firebase_AutoLogin = false;
    public const bool Firebase_SaveLogin = false;

    public const string Firebase_TermsOfService = @"https://firebase.google.com/terms";
    public const string Firebase_TermsOfService_RealtimeDatabase = @"https://firebase.google.com/terms/service-level-agreement";
    public const string Firebase_DataProcessing = @"https://firebase.google.com/terms/data-processing-terms";
    #endregion

    #region Backup
    /// <summary>
    /// A single folder name, not a path. Whatever builds the backup location has to combine it with
    /// a base directory.
    /// </summary>
    public const string Backup_FolderName = "Backups";
    /// <summary>
    /// The full-backup switch and each per-area switch below all default to true, so the defaults
    /// agree whichever flag a reader checks.
    /// </summary>
    public const bool Backup_FullBackup = true;
    public const bool Backup_Printers = true;
    public const bool Backup_Materials = true;
    public const bool Backup_MaterialTypes = true;
    public const bool Backup_Customers = true;
    public const bool Backup_Calculations = true;
    public const bool Backup_HourlyMachineRates = true;
    public const bool Backup_Worksteps = true;
    public const bool Backup_Manufacturers = true;
    public const bool Backup_Settings = true;

    /// <summary>
    /// Encryption defaults on. The minimum length below is a plain count of eight.
    /// </summary>
    public const bool Backup_EncryptBackupFile = true;
    public const int Backup_MinPasswordLength = 8;
    #endregion

    #region Demo
    public const bool DemoMode_SimulatePrint = true;
    public const bool DemoMode_HasDoubleExtruder = true;
    public const bool DemoMode_HasHeatedBed = true;
    public const bool DemoMode_HasHeatedChamber = true;
    #endregion

    #region Android
    public const bool Android_DisableBackButton = false;
    #endregion

    #region Exporter
    /// <summary>
    /// These three sizes (10, 8 and 22) repeat the Calculator_Export font constants further down.
    /// They are independent constants, so changing one set does not change the other.
    /// </summary>
    public const int Exporter_FontSizeBody = 10;
    public const int Exporter_FontSizeTableContent = 8;
    public const int Exporter_FontSizeHeadline = 22;
    #endregion

    #region Debugger
    public const bool Debugger_EnableFileLogging = true;
    #endregion

    #region GCode
    /// <summary>
    /// Entries are lowercase and include the leading dot, the same form Path.GetExtension returns.
    /// A case-sensitive match against a name like "PART.GCODE" would therefore miss unless the
    /// extension is lower-cased first. The array instance is shared and its elements can be
    /// overwritten.
    /// </summary>
    public static string[] Gcode_ValidFileTypes { get; } = [".gcode", ".gco"];
    #endregion

    #region Calculator
    public const bool Material_ShowAdditionalAttributes = true;

    /// <summary>
    /// Taxes default on while energy, customer and workstep costs default off, so a fresh
    /// calculation starts without those three cost groups enabled.
    /// </summary>
    public const bool Calculator_Global_ReduceHeightOfFirstRowWhileScrolling = true;
    public const bool Calculator_AutomaticallySaveLastState = true;
    public const bool Calculator_ApplyTaxes = true;
    public const bool Calculator_ApplyEnergyCosts = false;
    public const bool Calculator_ApplyCustomer = false;
    public const bool Calculator_ApplyWorksteps = false;

    // Calculator for enhanced margin settings
    public const bool Calculator_ApplyEnhancedMarginSettings = false;
    /// <summary>
    /// These three switches default to true even though the enhanced-margin switch just above
    /// defaults to false.
    /// </summary>
    public const bool Calculator_ApplyFailRate = true;
    public const bool Calculator_ApplyHandlingFee = true;
    public const bool Calculator_ApplyMargin = true;

    public const bool Calculator_ApplyHandlingFeePerFile = true;

    /// <summary>
    /// All four exclusion switches default to false, so by default none of these cost groups is
    /// held out of the margin calculation.
    /// </summary>
    public const bool Calculator_ExcludeWorkstepsFromMarginCalculation = false;
    public const bool Calculator_ExcludeHandlingFeeFromMarginCalculation = false;
    public const bool Calculator_ExcludeMaterialCostsFromMarginCalculation = false;
    public const bool Calculator_ExcludePrinterCostsFromMarginCalculation = false;

    public const bool Calculator_ConfirmPageLeaving = true;

    /// <summary>
    /// Both overrides default off, so currency symbol and number format start from whatever other
    /// source the app uses.
    /// </summary>
    public const bool Calculator_OverwriteCurrencySymbol = false;
    public const bool Calculator_OverwriteNumberFormat = false;

    public const bool Calculator_UseAutoCompleteControls = true;
    public const bool Calculator_UseMultipleFileInput = false;

    /// <summary>
    /// Margin 50, fail rate 5, power level 75 and tax rate 19 are stored as whole-number figures,
    /// not as fractions such as 0.5 or 0.19. Energy price 0.30 is the only fractional default in
    /// this group, and the handling fee starts at zero.
    /// </summary>
    public const double Calculator_Margin = 50;
    public const double Calculator_FailRate = 5;
    public const double Calculator_PowerLevel = 75;
    public const double Calculator_TaxRate = 19;
    public const double Calculator_EnergyPrice = 0.30;
    public const double Calculator_HandlingFee = 0;

    /// <summary>
    /// A quantity of one is the starting value for a new calculation.
    /// </summary>
    public const int Calculator_Quantity = 1;

    // Print job naming
    public static string Calculator_DefaultPrintJobName { get; } = Resources.Localization.Strings.DefaultProjectName;
    /// <summary>
    /// The default print-job name just above is read from the localized strings once, when the
    /// static members are initialized. It therefore keeps the language that was active at that
    /// moment, even if the culture changes later.
    /// </summary>
    public const bool Calculator_AutosetProjectNameToDefault = true;
    public const bool Calculator_AddIncrementalNumber = true;
    public const bool Calculator_AddTimeStamp = true;
    /// <summary>
    /// Numbering starts at 1. The format string below holds the literal tokens {name}, {id} and
    /// {timestamp}, which stay as text unless something replaces them.
    /// </summary>
    public const int Calculator_StartIncrementalNumber = 1;

    // Naming placeholders
    public const string Calculator_ProjectNameFormat = "{name} {id} {timestamp}";

    /// <summary>
    /// Each entry gets a fresh Guid.NewGuid() every time the process starts, so these ids differ
    /// between runs and cannot be matched against ids saved in an earlier run. "MISC" appears under
    /// the Filament, Resin, Powder and Misc families, and each copy has its own id. Powder entries
    /// pass a second text argument after the display name.
    /// </summary>
    public static ObservableCollection<Material3dType> MaterialTypes { get; } =
    [
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "PLA"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "ABS"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "ASA"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "PET"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "PETG"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "FLEX"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "HIPS"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "EDGE"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "NGEN"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "NYLON"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "PVA"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "PC"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "PP"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "PEI"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "PEEK"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "PEKK"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "POM"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "PSU"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "PVDF"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "SCAFF"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Filament, "MISC"),

        new Material3dType(Guid.NewGuid(), Material3dFamily.Resin, "TOUGH"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Resin, "CAST"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Resin, "MISC"),

        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "Alumide", "PA12-MED(Al)"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "CarbonMide", "PA12-CF"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "EOS PEEK HP3", "PEEK"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 1101", "PA11"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 1102 Black", "PA11"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 2105", "PA12"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 2200 Balance 1.0", "PA12"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 2200 Performance 1.0", "PA12"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 2200 Speed 1.0", "PA12"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 2200 Top Speed 1.0", "PA12"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 2201", "PA12"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 2202 Black", "PA12"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 2210 FR", "PA12 FR"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 2241 FR", "PA12"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PA 2100 GF", "PA12-GB"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PP 1101", "PA12-MED(Al)"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PrimeCast 101", "PP"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PrimePart® PLUS PA 2221", "PA12"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "PrimePart® ST PEBA 2301", "TPA"),
        new Material3dType(Guid.NewGuid(), Material3dFamily.Powder, "MISC"),

        new Material3dType(Guid.NewGuid(), Material3dFamily.Misc, "MISC"),
    ];
    #endregion

    #region Calculator_Export
    public const bool Calculator_Export_AddDate = true;
    public const bool Calculator_Export_AddDiagram = true;
    /// <summary>
    /// Customer and company details default off on exports, including every company field below.
    /// Date, diagram, cost breakdown, attribution and the extended pages default on.
    /// </summary>
    public const bool Calculator_Export_AddCustomer = false;
    public const bool Calculator_Export_AddCompanyInfo = false;
    public const bool Calculator_Export_CompanyAddPhoneNumber = false;
    public const bool Calculator_Export_CompanyAddFaxNumber = false;
    public const bool Calculator_Export_CompanyAddEmail = false;
    public const bool Calculator_Export_CompanyAddWebsite = false;
    public const bool Calculator_Export_CompanyAddVatId = false;
    public const bool Calculator_Export_CompanyAddLogo = false;
    /// <summary>
    /// Plain integer width, with no unit given here.
    /// </summary>
    public const int Calculator_Export_CompanyLogoWidth = 250;
    public const bool Calculator_Export_AddDetailedCostBreakdown = true;
    public const bool Calculator_Export_AddAttribution = true;
    /// <summary>
    /// Defaults to false, so margin figures start hidden on customer-facing exports.
    /// </summary>
    public const bool Calculator_Export_ShowMarginOnCustomerExports = false;
    public const bool Calculator_Export_AddExtendedCalcReportPage = true;
    public const bool Calculator_Export_AddFileList = true;
    public const bool Calculator_Export_AddExtendedCalcPage = true;
    // Fonts
    public const int Calculator_Export_FontSizeBody = 10;
    public const int Calculator_Export_FontSizeTableContent = 8;
    public const int Calculator_Export_FontSizeHeadline = 22;
    #endregion

    #region Calculator_PrintFile
    public const bool Calculator_PrintFile_ShowInputSelection = true;
    /// <summary>
    /// Stores the enum member's name as text (here "All") rather than the enum value. Renaming that
    /// enum member therefore changes the default string, and any text saved earlier would no longer
    /// match the new name.
    /// </summary>
    public static string Calculator_PrintFile_PreferredInputMethod { get; } = PrintFileInputMethod.All.ToString();
    #endregion

    #region Calculator_Additional
    /// <summary>
    /// Procedure-specific additions default on, as do the nozzle, print-sheet, resin and powder
    /// switches below. The multi-material costs are the exception and default off.
    /// </summary>
    public const bool Calculator_ApplyProcedureSpecificAdditions = true;

    // Filament
    public const bool Calculator_Filament_ApplyNozzleWearCosts = true;
    public const bool Calculator_Filament_ApplyPrintSheetWearCosts = true;

    public const bool Calculation_Filament_ApplyMultiMaterialCosts = false;

    /// <summary>
    /// Replacement costs of 30 for a nozzle and 40 for a print sheet, each paired with a wear
    /// factor of 1.
    /// </summary>
    public const double Calculator_Filament_NozzleReplacementCosts = 30;
    public const double Calculator_Filament_NozzleWearFactor = 1;
    public const double Calculator_Filament_PrintSheetReplacementCosts = 40;
    public const double Calculator_Filament_PrintSheetWearFactor = 1;

    /// <summary>
    /// One change costing 1, once per print, and every selected material counted as used.
    /// </summary>
    public const double Calculation_Filament_MultiMaterialChangeCosts = 1;
    public const double Calculation_Filament_MultiMaterialChangesPerPrint = 1;
    public const bool Calculation_Filament_MultiMaterialAllSelectetMaterialsAreUsed = true;

    // Resin
    public const bool Calculator_Resin_Apply_GlovesCost = true;
    public const bool Calculator_Resin_Apply_FilterCosts = true;
    public const bool Calculator_Resin_Apply_WashingCosts = true;
    public const bool Calculator_Resin_Apply_CuringCosts = true;
    public const bool Calculator_Resin_ApplyResinTankWearCosts = true;

    /// <summary>
    /// Gloves: a package of 100 costs 30, so one glove is 0.30 and the two per print job come to
    /// 0.60.
    /// </summary>
    public const double Calculator_Resin_GlovesPerPrintjob = 2;
    public const double Calculator_Resin_GlovesInPackage = 100;
    public const double Calculator_Resin_GlovesPackagePrice = 30;

    /// <summary>
    /// Filters: 20 for 150 is about 0.133 each, and one is used per job.
    /// </summary>
    public const double Calculator_Resin_FiltersPerPrintjob = 1;
    public const double Calculator_Resin_FiltersInPackage = 150;
    public const double Calculator_Resin_FiltersPackagePrice = 20;

    /// <summary>
    /// Isopropanol: 40 for 5 units is 8 per unit, so 0.25 per job comes to 2.00.
    /// </summary>
    public const double Calculator_Resin_IsopropanolPerPrintjob = 0.25;
    public const double Calculator_Resin_IsopropanolInPackage = 5;
    public const double Calculator_Resin_IsopropanolPackagePrice = 40;

    /// <summary>
    /// Curing runs 10 minutes at 5 per hour, which is 10 / 60 × 5 ≈ 0.83 per job.
    /// </summary>
    public const double Calculator_Resin_CuringDurationInMinute = 10;
    public const double Calculator_Resin_CuringCostPerHour = 5;

    /// <summary>
    /// A tank replacement of 50 with a wear factor of 1, following the same cost-plus-factor
    /// pattern as the nozzle and print sheet.
    /// </summary>
    public const double Calculator_Resin_ResinTankReplacementCosts = 50;
    public const double Calculator_Resin_ResinTankWearFactor = 1;

    // Powder
    public const bool Calculator_Powder_Apply_Refreshing = true;
    #endregion

    #region LexOffice
    public const string LexOffice_RefUri = "https://ref.example/lexoffice";
    /// <summary>
    /// Every sync switch in this region and the next defaults to false, including syncing on
    /// startup. Only the reference links carry a value.
    /// </summary>
    public const bool LexOffice_EnableSync = false;
    public const bool LexOffice_AutoSyncOnStartup = false;
    public const bool LexOffice_SyncCustomers = false;
    public const bool LexOffice_SyncVendors = false;
    #endregion

    #region SevDesk
    public const string SevDesk_RefUri = "https://ref.example/sevdesk";
    public const bool SevDesk_EnableSync = false;
    public const bool SevDesk_AutoSyncOnStartup = false;
    public const bool SevDesk_SyncCustomers = false;
    public const bool SevDesk_SyncVendors = false;
    #endregion

    #region OctoPrint
    public const bool OctoPrint_ShowLegalNote = true;
    public const bool OctoPrint_ExpandExtendedView = true;
    /// <summary>
    /// Each printer-host region keeps its own port constant, so changing one host's default does
    /// not affect the others. Two of them share port 80.
    /// </summary>
    public const int OctoPrint_Port = 80;
    #endregion

    #region RepetierServer
    public const bool RepetierServer_ShowLegalNote = true;
    public const bool RepetierServer_ExpandExtendedView = true;
    public const int RepetierServer_Port = 3344;
    #endregion

    #region Moonraker
    public const bool Moonraker_ShowLegalNote = true;
    public const bool Moonraker_ExpandExtendedView = true;
    public const int Moonraker_Port = 80;
    #endregion

    #region database
    /// <summary>
    /// Together with the two names below, this forms the folder chain that DatabasePath joins onto
    /// the local application-data directory.
    /// </summary>
    public const string AppFolderName = "3dPrintCostCalculator3";
    public const string DatabaseFolderName = "db";
    public const string DatabaseFilename = "pcc3.db3";

    /// <summary>
    /// Recomputed on every read and never cached. The result has the shape
    /// &lt;LocalApplicationData&gt;/3dPrintCostCalculator3/db/pcc3.db3, using the current
    /// platform's separator. Nothing here creates the app or db folders, so they must exist before
    /// the database file is opened.
    /// </summary>
    public static string DatabasePath
    {
        get
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppFolderName, DatabaseFolderName, DatabaseFilename);
        }
    }
    /// <summary>
    /// Being const, the combined flag value is copied into every caller at build time, so a change
    /// here only takes effect after those callers are rebuilt.
    /// </summary>
    public const SQLite.SQLiteOpenFlags Flags =
                // open the database in read/write mode
                SQLite.SQLiteOpenFlags.ReadWrite |
                // create the database if it doesn't exist
                SQLite.SQLiteOpenFlags.Create |
                // enable multi-threaded database access
                SQLite.SQLiteOpenFlags.SharedCache;

    #endregion

    #region Files
    /// <summary>
    /// Includes the leading dot, matching the form used by the G-code extension list.
    /// </summary>
    public const string CalculationFileExtension = ".3dcn";
    #endregion
}
