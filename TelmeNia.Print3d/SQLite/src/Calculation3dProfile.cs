/*
 * Holds a named set of calculator inputs as one row of the CalculationProfiles table. The general
 * and procedure-specific settings are plain columns. The selected printers, materials, worksteps,
 * items and customers are marked Ignore, so sqlite-net gives them no column. No property has an
 * initializer except Name and the lists, so a new profile holds zero and false everywhere, not the
 * Default constants of Calculation3dEnhanced. Reads go through DatabaseHandler.GetAllAsync, which
 * leaves out profiles whose IsDeleted is set.
 */
namespace TelmeNia.Print3d.SQLite;

/// <summary>A saved set of calculator inputs (printers, materials, worksteps, items, customers, rates
/// and procedure-specific settings) that the calculator page can load again.</summary>
[Table("CalculationProfiles")]
public partial class Calculation3dProfile : Entity3d, IDeletable
{
    #region Selections
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    /// <summary>
    /// Soft-delete flag: a profile with it set stays in the table, but
    /// GetCalculationProfilesWithChildrenAsync leaves it out. DeleteCalculationProfileAsync removes
    /// the row itself.
    /// </summary>
    [ObservableProperty] public partial bool IsDeleted { get; set; }
    /// <summary>
    /// Assigning a new list raises a change notification, but adding to or removing from the list
    /// does not, so code that edits a list in place raises no notification.
    /// </summary>
    [ObservableProperty, Ignore] public partial List<Printer3d> Printers { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<Material3d> Materials { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<WorkstepUsage> Worksteps { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<Item3dUsage> Items { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<Customer3d> Customers { get; set; } = [];
    #endregion

    #region General
    [ObservableProperty] public partial bool ApplyEnergyCost { get; set; }
    [ObservableProperty] public partial double EnergyCostsPerkWh { get; set; }
    [ObservableProperty] public partial double PowerLevel { get; set; }
    [ObservableProperty] public partial bool ApplyTaxRate { get; set; }
    [ObservableProperty] public partial double TaxRate { get; set; }
    [ObservableProperty] public partial double FailRate { get; set; }
    /// <summary>
    /// Margin and handling fee are plain numbers here. Calculation3dEnhanced instead gets Margin
    /// and HandlingFee by summing its Rates of type RevenueMargin and AdditionFlat.
    /// </summary>
    [ObservableProperty] public partial double MarginRate { get; set; }
    [ObservableProperty] public partial double HandlingsFee { get; set; }
    #endregion

    #region Procedure specific
    [ObservableProperty] public partial bool ApplyNozzleWearCosts { get; set; }
    [ObservableProperty] public partial double NozzleReplacementCosts { get; set; }
    [ObservableProperty] public partial double NozzleWearFactorPerPrintJob { get; set; }
    /// <summary>
    /// Stored beside the replacement costs and wear factor of the same group. Nothing in this class
    /// derives it from them, so it keeps whatever value was last assigned; the same holds for the
    /// print sheet and resin tank costs per print job.
    /// </summary>
    [ObservableProperty] public partial double NozzleWearCostsPerPrintJob { get; set; }
    [ObservableProperty] public partial bool ApplyPrintSheetWearCosts { get; set; }
    [ObservableProperty] public partial double PrintSheetReplacementCosts { get; set; }
    [ObservableProperty] public partial double PrintSheetWearFactorPerPrintJob { get; set; }
    [ObservableProperty] public partial double PrintSheetWearCostsPerPrintJob { get; set; }
    [ObservableProperty] public partial bool ApplyMultiMaterialCosts { get; set; }
    [ObservableProperty] public partial bool MultiMaterialAllSelectetMaterialsAreUsed { get; set; }
    [ObservableProperty] public partial double MultiMaterialChangeCosts { get; set; }
    [ObservableProperty] public partial double MultiMaterialChangesPerPrint { get; set; }
    [ObservableProperty] public partial bool ApplyResinGlovesCosts { get; set; }
    [ObservableProperty] public partial double GlovesPerPrintJob { get; set; }
    [ObservableProperty] public partial double GlovesInPackage { get; set; }
    [ObservableProperty] public partial double GlovesPackagePrice { get; set; }
    [ObservableProperty] public partial bool ApplyResinFilterCosts { get; set; }
    [ObservableProperty] public partial double FiltersPerPrintJob { get; set; }
    [ObservableProperty] public partial double FiltersInPackage { get; set; }
    [ObservableProperty] public partial double FiltersPackagePrice { get; set; }
    [ObservableProperty] public partial bool ApplyResinWashingCosts { get; set; }
    [ObservableProperty] public partial double IsopropanolContainerContent { get; set; }
    [ObservableProperty] public partial double IsopropanolContainerPrice { get; set; }
    [ObservableProperty] public partial double IsopropanolPerPrintJob { get; set; }
    [ObservableProperty] public partial bool ApplyResinCuringCosts { get; set; }
    [ObservableProperty] public partial double CuringCostsPerHour { get; set; }
    [ObservableProperty] public partial double CuringDurationInMintues { get; set; }
    [ObservableProperty] public partial bool ApplyResinTankWearCosts { get; set; }
    [ObservableProperty] public partial double ResinTankReplacementCosts { get; set; }
    [ObservableProperty] public partial double ResinTankWearFactorPerPrintJob { get; set; }
    [ObservableProperty] public partial double ResinTankWearCostsPerPrintJob { get; set; }
    [ObservableProperty] public partial bool ApplySLSRefreshing { get; set; }
    /// <summary>
    /// An amount of powder, not a cost, matching CalculationProcedureParameter.Value for
    /// ConsumeRefreshPowder; Calculation3dEnhanced.DefaultPowderInBuildArea is 0.
    /// </summary>
    [ObservableProperty] public partial double PowderInBuildArea { get; set; }
    #endregion
}
