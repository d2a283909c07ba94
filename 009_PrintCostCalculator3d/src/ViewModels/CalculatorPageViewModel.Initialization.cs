/*
 * Holds the calculator page's filter, selection and filtered-list state, fills the view model from
 * stored app settings when it is built, and defines the refresh, top-view toggle and
 * calculate-guard logic. The constructor runs LoadSettings, which sets IsLoading for the whole
 * pass, copies each setting into its property, builds the export settings (reading the logo file's
 * bytes when one is stored), and in the light version switches the procedure-specific cost options
 * back off. Refresh marks the page busy, runs four database loads at the same time, logs any
 * exception instead of rethrowing it, and then clears the busy and refreshing flags through the
 * dispatcher.
 */
using TelmeNia.Print3d.Core.Utilities;
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrintCostCalculator3d.Enums;
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.Models.Exporter;
using PrintCostCalculator3d.Models.Filtering.Custom;
using PrintCostCalculator3d.Models.Settings;
using System.Collections;
using System.Collections.ObjectModel;
using TelmeNia.Shared.Core.Dispatch;
using CommunityToolkit.Mvvm.Messaging;

namespace PrintCostCalculator3d.ViewModels
{
    public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable
    {
        #region Properties

        #region Filter
        /// <summary>
        /// The toolkit's ObservableProperty attribute turns this field into a public FilterMaterial
        /// property that raises change notifications. The filter is created already tagged with
        /// FilterIdentifier.Material.
        /// </summary>
        [ObservableProperty]
        private FilterMaterial3d filterMaterial = new()
        {
            Identifier = FilterIdentifier.Material
        };

        /// <summary>
        /// Same pattern as the material filter, but tagged with FilterIdentifier.Printer so both
        /// filter objects can be told apart.
        /// </summary>
        [ObservableProperty]
        private FilterPrinter3d filterPrinter = new()
        {
            Identifier = FilterIdentifier.Printer
        };
        #endregion

        #region Collections
        /// <summary>
        /// The setter notifies only when the whole collection is replaced. Items added or removed
        /// in place are reported through the collection's own CollectionChanged event.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<Calculation3dChartItem> previewChart = new();

        /// <summary>
        /// Stays Guid.Empty until LoadSettings parses the stored customer id into it.
        /// </summary>
        [ObservableProperty]
        private Guid lastCustomerId = Guid.Empty;

        /// <summary>
        /// A star width of 2 gives this column two shares of the remaining space. Next to a 1*
        /// column it takes two thirds of that space.
        /// </summary>
        [ObservableProperty]
        private GridLength columnWidth = new(2, GridUnitType.Star);

        [ObservableProperty]
        private ObservableCollection<Print3dInfo> customPrintJobs = new();

		#region Input
		/// <summary>
		/// Non-generic list backed by an ArrayList, so it accepts items of any type.
		/// </summary>
		[ObservableProperty]
		private IList selectedUsages = new ArrayList();


        /// <summary>
        /// Typed as object, like the other selection collections below, so a selection control can
        /// fill it whatever its item type is.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<object> selectedPrinterItems = new();

        [ObservableProperty]
        private ObservableCollection<object> selectedMaterialItems = new();

        [ObservableProperty]
        private ObservableCollection<object> selectedEnergyItems = new();

        [ObservableProperty]
        private ObservableCollection<object> selectedProcedureItems = new();

        [ObservableProperty]
        private ObservableCollection<object> selectedCustomerItems = new();
        #endregion

        /// <summary>
        /// Printers that remain after filtering. Kept apart from the selection collections above.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<Printer3d> filteredPrinters = new();

        [ObservableProperty]
        private ObservableCollection<Material3d> filteredMaterials = new();

        /// <summary>
        /// Workstep usages that remain after filtering.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<WorkstepUsage> filteredWorksteps = new();

		/// <summary>
		/// Item usages that remain after filtering.
		/// </summary>
		[ObservableProperty]
		private ObservableCollection<Item3dUsage> filteredUsages = new();
		#endregion
		#endregion
		/// <summary>
		/// Settings are loaded synchronously in the constructor, so every settings-based property
		/// already holds its stored value once construction returns.
		/// </summary>
		public CalculatorPageViewModel(IDispatcher dispatcher, IServiceProvider provider) : base(dispatcher, provider)
		{
			LoadSettings();
        }

        #region Methods

        /// <summary>
        /// The base LoadSettings runs first so that SettingsApp is current before any values are
        /// copied. IsLoading is raised before the assignments and cleared only at the end of the
        /// method.
        /// </summary>
        private void LoadSettings()
        {
            // Update settings property
			base.LoadSettings();
            IsLoading = true;

            #region Global Settings
            // Privacy
            ShowPrivacySettings = SettingsApp.Privacy_ShowPrivacySettings;
            // Sync
            ShowCloudSyncSettings = SettingsApp.Cloud_ShowInitialPrompt;
            // Demo
            IsDemoModeOn = SettingsApp.DemoMode_Enabled;
            // Titles
            ShowWikiUris = SettingsApp.General_ShowWikiUris;
            // Global display options are copied one-to-one from the app settings.
            ShowTitleInBar = SettingsApp.General_ShowTitlesInBar;
            RefreshOnAppearing = SettingsApp.General_RefreshOnPageAppearing;
            #endregion

            // General options

            // Use auto complete
            UseAutoCompleteControls = SettingsApp.Calculator_UseAutoCompleteControls;

            // Use multiple file input mode
            UseMultipleFileInput = SettingsApp.Calculator_UseMultipleFileInput;

            // Chooses whether the calculation works from volume instead of weight.
            UseVolumeForCalculation = SettingsApp.General_UseVolumeInsteadOfWeight;

            ReduceHeightOfFirstRowWhileScrolling = SettingsApp.Calculator_ReduceHeightOfFirstRowWhileScrolling;
            // This stored value is overwritten on the next line. As a result the top view always
            // starts collapsed, whatever the setting says.
            ExpandTopView = SettingsApp.General_ExpandTopView;
            // Force collapse on startup
            ExpandTopView = false;

            #region File Input
            // The preferred input method and whether the input selection is shown come straight
            // from the print-file settings.
            PreferredInputMethod = SettingsApp.Calculator_PrintFile_PreferredInputMethod;
            ShowInputSelection = SettingsApp.Calculator_PrintFile_ShowInputSelection;
            #endregion

            // List view
            Calculations.CollectionChanged += Calculations_CollectionChanged;

            // New values

            #region Ressources
            ApplyTaxes = SettingsApp.Calculator_ApplyTaxes;
            // Each Apply flag switches one cost component on or off. All of them start from their
            // stored values.
            ApplyEnergyCosts = SettingsApp.Calculator_ApplyEnergyCosts;
            ApplyCustomer = SettingsApp.Calculator_ApplyCustomer;
            ApplyWorksteps = SettingsApp.Calculator_ApplyWorksteps;
            ApplyEnhancedMarginSettings = SettingsApp.Calculator_ApplyEnhancedMarginSettings;
            ApplyFailRate = SettingsApp.Calculator_ApplyFailRate;
            ApplyHandlingFee = SettingsApp.Calculator_ApplyHandlingFee;
            ApplyHandlingFeePerFile = SettingsApp.Calculator_ApplyHandlingFeePerFile;
            ApplyMargin = SettingsApp.Calculator_ApplyMargin;

            // Other

            ExcludeHandlingFeeFromMarginCalculation = SettingsApp.Calculator_ExcludeHandlingFeeFromMarginCalculation;
            // These flags take single cost parts out of the base that the margin is calculated on.
            ExcludeMaterialCostsFromMarginCalculation = SettingsApp.Calculator_ExcludeMaterialCostsFromMarginCalculation;
            ExcludePrinterCostsFromMarginCalculation = SettingsApp.Calculator_ExcludePrinterCostsFromMarginCalculation;
            ExcludeWorkstepsFromMarginCalculation = SettingsApp.Calculator_ExcludeWorkstepsFromMarginCalculation;
            #endregion

            // Controls whether the calculator's last state is saved automatically.
            SaveLastState = SettingsApp.Calculator_AutomaticallySaveLastState;

            #region Project
            DefaultProjectName = SettingsApp.Calculator_DefaultPrintJobName;
            AutosetProjectNameToDefault = SettingsApp.Calculator_AutosetProjectNameToDefault;
            AddIncrementalNumber = SettingsApp.Calculator_AddIncrementalNumber;
            AddTimeStamp = SettingsApp.Calculator_AddTimeStamp;
            // The stored counter is used together with AddIncrementalNumber when project names are
            // generated.
            IncrementalNumber = SettingsApp.Calculator_IncrementalNumber;
            Quantity = SettingsApp.Calculator_Quantity;
            Margin = SettingsApp.Calculator_Margin;
            PowerLevel = SettingsApp.Calculator_PowerLevel;
            FailRate = SettingsApp.Calculator_FailRate;
            EnergyPrice = SettingsApp.Calculator_EnergyPrice;
            TaxRate = SettingsApp.Calculator_TaxRate;
            HandlingFee = SettingsApp.Calculator_HandlingFee;

            // new Guid(string) throws a FormatException when the stored text is not in a GUID
            // format, and an ArgumentNullException when it is null. Either exception would stop
            // the rest of LoadSettings.
            LastPrinterId = new Guid(SettingsApp.Calculator_LastPrinterId);
            LastMaterialId = new Guid(SettingsApp.Calculator_LastMaterialId);
            LastCustomerId = new Guid(SettingsApp.Calculator_LastCustomerId);
            #endregion

            #region EnhancedMarginSettings
            #region Procedure Specific Additions
            // Master switch for the procedure-specific additions. The powder, resin and filament
            // settings below belong to it.
            ApplyProcedureSpecificAdditions = SettingsApp.Calculator_ApplyProcedureSpecificAdditions;

            #region Power

            ApplyPowderRefreshing = SettingsApp.Calculation_Powder_ApplyRefreshing;

            ApplyResinGlovesCosts = SettingsApp.Calculation_Resin_ApplyGlovesCosts;
            // Per-job glove usage, the package size and the package price are loaded together with
            // their apply flag.
            GlovesPerPrintJob = SettingsApp.Calculation_Resin_GlovesPerPrintJob;
            GlovesInPackage = SettingsApp.Calculation_Resin_GlovesInPackage;
            GlovesPackagePrice = SettingsApp.Calculation_Resin_GlovesPackagePrice;

            ApplyResinFilterCosts = SettingsApp.Calculation_Resin_ApplyFilterCosts;
            // Filter usage per job, the package size and the package price are loaded as one
            // group.
            FiltersPerPrintJob = SettingsApp.Calculation_Resin_FiltersPerPrintJob;
            FiltersInPackage = SettingsApp.Calculation_Resin_FiltersInPackage;
            FiltersPackagePrice = SettingsApp.Calculation_Resin_FiltersPackagePrice;

            ApplyResinWashingCosts = SettingsApp.Calculation_Resin_ApplyWashingCosts;
            // Isopropanol container size, container price and amount used per job make up the
            // washing cost inputs.
            IsopropanolContainerContent = SettingsApp.Calculation_Resin_IsopropanolContainerContent;
            IsopropanolContainerPrice = SettingsApp.Calculation_Resin_IsopropanolContainerPrice;
            IsopropanolPerPrintJob = SettingsApp.Calculation_Resin_IsopropanolPerPrintJob;

            ApplyResinCuringCosts = SettingsApp.Calculation_Resin_ApplyCuringCosts;
            // Curing is described by an hourly cost and a duration in minutes.
            CuringCostsPerHour = SettingsApp.Calculation_Resin_CuringCostsPerHour;
            CuringDurationInMintues = SettingsApp.Calculation_Resin_CuringDurationInMinutes;

            ApplyResinTankWearCosts = SettingsApp.Calculation_Resin_ApplyResinTankWearCosts;
            // Tank wear uses the replacement cost and a wear factor per print job.
            ResinTankReplacementCosts = SettingsApp.Calculation_Resin_ResinTankReplacementCosts;
            ResinTankWearFactorPerPrintJob = SettingsApp.Calculation_Resin_ResinTankWearFactorPerPrintJob;

            ApplyNozzleWearCosts = SettingsApp.Calculation_Filament_ApplyNozzleWearCosts;
            // Nozzle wear uses the replacement cost and a wear factor per print job.
            NozzleReplacementCosts = SettingsApp.Calculation_Filament_NozzleReplacementCosts;
            NozzleWearFactorPerPrintJob = SettingsApp.Calculation_Filament_NozzleWearFactorPerPrintJob;

            ApplyPrintSheetWearCosts = SettingsApp.Calculation_Filament_ApplyPrintSheetWearCosts;
            // Print sheet wear uses the replacement cost and a wear factor per print job.
            PrintSheetReplacementCosts = SettingsApp.Calculation_Filament_PrintSheetReplacementCosts;
            PrintSheetWearFactorPerPrintJob = SettingsApp.Calculation_Filament_PrintSheetWearFactorPerPrintJob;

            ApplyMultiMaterialCosts = SettingsApp.Calculation_Filament_ApplyMultiMaterialCosts;
            // Multi-material costs use a cost per change, the number of changes per print, and
            // whether all selected materials are used.
            MultiMaterialChangeCosts = SettingsApp.Calculation_Filament_MultiMaterialChangeCosts;
            MultiMaterialChangesPerPrint = SettingsApp.Calculation_Filament_MultiMaterialChangesPerPrint;
            MultiMaterialAllSelectetMaterialsAreUsed = SettingsApp.Calculation_Filament_MultiMaterialAllSelectetMaterialsAreUsed;

            #endregion

            #endregion
            #endregion

            #region Initialize some export settings
            // Calc file export
            ExporterSettings = new CalculationExporterSettings()
            {
                // General
                Type = PdfExportType.Default,
                AddCompanyInfo = SettingsApp.Calculator_Export_AddCompanyInfo,
                AddLogo = SettingsApp.Calculator_Export_CompanyAddLogo,
                AddVatId = SettingsApp.Calculator_Export_CompanyAddVatId,
                AddPhoneNumber = SettingsApp.Calculator_Export_CompanyAddPhoneNumber,
                AddFaxNumber = SettingsApp.Calculator_Export_CompanyAddFaxNumber,
                AddEmail = SettingsApp.Calculator_Export_CompanyAddEmail,
                AddWebsite = SettingsApp.Calculator_Export_CompanyAddWebsite,

                AddCustomer = SettingsApp.Calculator_Export_AddCustomer,
                AddDate = SettingsApp.Calculator_Export_AddDate,
                AddDetailedCostBreakdown = SettingsApp.Calculator_Export_AddDetailedCostBreakdown,
                AddFileList = SettingsApp.Calculator_Export_AddFileList,
                AddChart = SettingsApp.Calculator_Export_AddDiagram,
                AddAttribution = SettingsApp.Calculator_Export_AddAttribution,

                ShowMarginOnCustomerExports = SettingsApp.Calculator_Export_ShowMarginOnCustomerExports,

                CompanyName = SettingsApp.Calculator_Export_CompanyName,
                CompanyAddress = SettingsApp.Calculator_Export_CompanyAddress,
                CompanyZip = SettingsApp.Calculator_Export_CompanyZipCode,
                CompanyCity = SettingsApp.Calculator_Export_CompanyCity,
                CompanyVat = SettingsApp.Calculator_Export_CompanyVAT,
                CompanyFax = SettingsApp.Calculator_Export_CompanyFax,
                CompanyPhone = SettingsApp.Calculator_Export_CompanyPhone,
                CompanyMail = SettingsApp.Calculator_Export_CompanyMail,
                CompanyWebsite = SettingsApp.Calculator_Export_CompanyWebsite,
                LogoWidth = SettingsApp.Calculator_Export_CompanyLogoWidth
            };
            // The logo is only read when a stored path points to an existing file. The file is
            // opened synchronously while loading settings, and File.OpenRead throws if it cannot
            // be read.
            if (!string.IsNullOrEmpty(SettingsApp.Calculator_Export_CompanyLogoUriString) && System.IO.File.Exists(SettingsApp.Calculator_Export_CompanyLogoUriString))
            {
                using FileStream? file = System.IO.File.OpenRead(SettingsApp.Calculator_Export_CompanyLogoUriString);
                // The logo bytes are read only after the path was checked as non-empty and
                // existing.
                if (file is not null)
                {
                    using MemoryStream memStream = new();
                    // The whole file is copied into memory and stored as a byte array on the
                    // export settings. Both streams are disposed by their using declarations when
                    // the block ends.
                    file.CopyTo(memStream);
                    ExporterSettings.Logo = memStream.ToArray();
                }
            }
            #endregion

            // Light version settings
            if (IsLightVersion)
            {
                #region EnhancedMarginSettings
                #region Procedure Specific Additions
                // In the light version these apply flags are forced off after loading. Only the
                // flags change; the quantities and prices loaded above keep their stored values.
                ApplyProcedureSpecificAdditions = false;

                #region Power

                ApplyPowderRefreshing = false;

                ApplyResinGlovesCosts = false;
                ApplyResinFilterCosts = false;
                ApplyResinWashingCosts = false;
                ApplyResinCuringCosts = false;

                ApplyNozzleWearCosts = false;
                ApplyPrintSheetWearCosts = false;
                ApplyMultiMaterialCosts = false;
                ApplyResinWashingCosts = false;
                #endregion

                #endregion
                #endregion
            }

            // Cleared only after every assignment above, including the export settings and the
            // light-version overrides, has run.
            IsLoading = false;
        }

        /// <summary>
        /// Refresh can run only while no refresh is in progress.
        /// </summary>
        private bool RefreshCommand_CanExcecute()
        {
            return !IsRefreshing;
        }

        /// <summary>
        /// The toolkit generates RefreshCommand from this method and asks
        /// RefreshCommand_CanExcecute whether the command may run.
        /// </summary>
        [RelayCommand(CanExecute = nameof(RefreshCommand_CanExcecute))]
        private async Task Refresh()
        {
            try
            {
                // Marks the page busy through the view model's dispatcher before any loading
                // starts.
                await SetBusyAsync(true, Dispatcher);
                // Each load starts as soon as it is called while the list is built, so all four
                // run at the same time.
                List<Task> taskList =
                [
                    LoadCustomersFromDatabase(),
                    LoadCalculationProfilesFromDatabase(),
                    LoadCalculationsFromDatabase(),
                    LoadProcedureAdditionsFromDatabase()
                ];
                // Waits for all four loads. If one or more of them fail, awaiting WhenAll rethrows
                // the first exception, but only after every task has finished.
                await Task.WhenAll(taskList);
            }
            catch (Exception exc)
            {
                // The exception is only logged and not rethrown, so the reset below runs after
                // both success and failure.
                EventManager.Instance.LogError(exc);
            }
            // Clears the busy state and IsRefreshing on the dispatcher, which lets the refresh
            // command run again.
            await DispatchManager.Instance.DispatchAsync(() =>
            {
                SetBusy(false);
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// The toolkit generates CollapseExpandTopViewCommand from this method.
        /// </summary>
        [RelayCommand]
        private void CollapseExpandTopView()
        {
            // The flip of ExpandTopView is dispatched, so it does not run on the caller's thread.
            DispatchManager.Instance.Dispatch(() =>
            {
                ExpandTopView = !ExpandTopView;
            });
        }

        /// <summary>
        /// A null ProjectName gives a null length, and null &gt; 0 evaluates to false. An empty
        /// name gives 0 &gt; 0, also false. A name such as "A" gives 1 &gt; 0, which is true.
        /// </summary>
        private bool CalculateCommand_CanExcecute()
        {
            return ProjectName?.Length > 0;
        }

        #endregion
    }
}
