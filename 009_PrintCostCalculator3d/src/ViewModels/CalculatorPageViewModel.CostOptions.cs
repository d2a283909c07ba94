using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.ViewModels {
    public partial class CalculatorPageViewModel : AppViewModel, IQueryAttributable {
        #region Properties
        /// <summary>
        /// The bound energy price value. Like every property in this region, it is declared as a
        /// partial property with [ObservableProperty], so CommunityToolkit.Mvvm generates the
        /// backing field and the change notifications the page bindings rely on. That generated
        /// implementation is why the class itself must stay partial. Assigning a value equal to the
        /// current one raises no notification. Settings fields declared as plain auto-properties
        /// instead would still hold their values, but the page would not refresh when they change
        /// in code. Because the class implements IQueryAttributable, Shell navigation parameters
        /// reach it through ApplyQueryAttributes rather than through these setters directly.
        /// </summary>
        [ObservableProperty]
        public partial double EnergyPrice { get; set; }


        /// <summary>
        /// The bound customer handling fee value
        /// </summary>
        [ObservableProperty]
        public partial double HandlingFee { get; set; }

        /// <summary>
        /// Bound switch. If true the customer selection will be considered
        /// </summary>
        [ObservableProperty]
        public partial bool ApplyCustomer { get; set; }

        /// <summary>
        /// Bound switch. If true the chosen printing process workstations will be considered
        /// </summary>
        [ObservableProperty]
        public partial bool ApplyWorksteps { get; set; }

        /// <summary>
        /// Bound switch. If true the margin defined in the 'enhanced margin settings' will be considered in case a file requires a higher margin.
        /// </summary>
        [ObservableProperty]
        public partial bool ApplyEnhancedMarginSettings { get; set; }

        /// <summary>
        /// Bound switch. If true the chosen customer fail rate value will be considered
        /// </summary>
        [ObservableProperty]
        public partial bool ApplyFailRate { get; set; }

        /// <summary>
        /// Bound switch. If true the chosen handling fee value will be considered
        /// </summary>
        [ObservableProperty]
        public partial bool ApplyHandlingFee { get; set; }

        /// <summary>
        /// Bound switch. If true the defined margin will be considered
        /// </summary>
        [ObservableProperty]
        public partial bool ApplyMargin { get; set; }

        /// <summary>
        /// Bound switch. If true the defined handling cost value will be considered, but only once for each new file
        /// </summary>
        [ObservableProperty]
        public partial bool ApplyHandlingFeePerFile { get; set; }

        /// <summary>
        /// Bound switch. If true the configured workstep additions will not be considered when the margin price is calculated
        /// </summary>
        [ObservableProperty]
        public partial bool ExcludeWorkstepsFromMarginCalculation { get; set; }

        /// <summary>
        /// Bound switch. If true the handling fee will not be considered when the margin price is calculated
        /// </summary>
        [ObservableProperty]
        public partial bool ExcludeHandlingFeeFromMarginCalculation { get; set; }

        /// <summary>
        /// Bound switch. If true the material costs will not be considered when the margin price is calculated
        /// </summary>
        [ObservableProperty]
        public partial bool ExcludeMaterialCostsFromMarginCalculation { get; set; }
        /// <summary>
        /// Bound switch. If true the printer costs will not be considered when the margin price is calculated
        /// </summary>
        [ObservableProperty]
        public partial bool ExcludePrinterCostsFromMarginCalculation { get; set; }

        /// <summary>
        /// Gets or sets the single file.
        /// </summary>
        /// <value>The single file.</value>
        [ObservableProperty]
        public partial File3d SingleFile { get; set; }

        /// <summary>
        /// Bound switch. If true the selected process additions will be considered.
        /// </summary>
        [ObservableProperty]
        public partial bool ApplyProcedureSpecificAdditions { get; set; }

        /// <summary>
        /// Bound switch. If true the nozzle wear settings will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowNozzleSettings { get; set; }
        
        /// <summary>
        /// Bound switch. If true the print sheet settings will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowPrintSheetSettings { get; set; }
        
        /// <summary>
        /// Bound switch. If true the multi material settings will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowMultiMaterialSettings { get; set; }

        /// <summary>
        /// Bound switch. If true the gloves settings will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowGlovesSettings { get; set; }

        /// <summary>
        /// Bound switch. If true the IsopropanolSettings settings will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowIsopropanolSettings { get; set; }

        /// <summary>
        /// Bound switch. If true the additional filter settings will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowFilterSettings { get; set; }

        /// <summary>
        /// Bound switch. If true the settings for powder refreshing will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowPowderRefreshingSettings { get; set; }
        
        /// <summary>
        /// Bound switch. If true the settings for resin tank wear will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowResinTankWearSettings { get; set; }
        
        /// <summary>
        /// Bound switch. If true the settings for energy cost will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowEnergyCostSettings { get; set; }

        /// <summary>
        /// Bound switch. If true the additional tax settings will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowTaxSettings { get; set; }

        /// <summary>
        /// Bound switch. If true the additional margin settings will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowMarginSettings { get; set; }
        
        /// <summary>
        /// Bound switch. If true the additional enhanced margin settings will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowEnhancedMarginSettings { get; set; }

        /// <summary>
        /// Bound switch. If true the additional handling fee settings will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowHandlingFeeSettings { get; set; }

        /// <summary>
        /// Bound switch. If true the additional failrate settings will be visible. Needs no more binding.
        /// </summary>
        [ObservableProperty]
        public partial bool ShowFailRateSettings { get; set; }

        /// <summary>
        /// Bound switch. If true the nozzle wear cost will be considered.
        /// </summary>
        [ObservableProperty]
        public partial bool ApplyNozzleWearCosts { get; set; }
        
        /// <summary>
        /// Bound value for the suggested nozzle replacement costs.
        /// </summary>
        [ObservableProperty]
        public partial double NozzleReplacementCosts { get; set; }

        /// <summary>
        /// Bound value for the factor, the nozzle wear is calculated per print job.
        /// </summary>
        [ObservableProperty]
        public partial double NozzleWearFactorPerPrintJob { get; set; }
        #endregion Properties
    }
}
