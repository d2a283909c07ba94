namespace TelmeNia.Print3d.SQLite;

/// <summary>The common part of a calculation: name, customer, switches and the calculated totals.</summary>
public partial class Calculation3d : Entity3d, IDeletable
{
    #region Defaults
    /// <summary>Margin in percent (a whole number: 50 means 50 %).</summary>
    public const double DefaultMargin = 50;
    /// <summary>Fail rate in percent added to material, machine and energy costs.</summary>
    public const double DefaultFailRate = 5;
    public const double DefaultTaxRate = 19;
    public const bool DefaultApplyTaxes = true;
    public const bool DefaultApplyEnergyCosts = false;
    /// <summary>Share of the printer's power draw in percent.</summary>
    public const double DefaultPowerLevel = 75;
    public const double DefaultEnergyPricePerKiloWattHour = 0.30;
    public const double DefaultHandlingFee = 0;
    #endregion

    #region Properties
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial DateTime Created { get; set; } = DateTime.Now;
    [ObservableProperty, Ignore] public partial Customer3d? Customer { get; set; }
    /// <summary>The gross price: all costs with margin and tax.</summary>
    [ObservableProperty] public partial double TotalCosts { get; set; }
    [ObservableProperty] public partial int TotalQuantity { get; set; }
    [ObservableProperty] public partial bool ApplyEnergyCost { get; set; }
    [ObservableProperty] public partial bool ApplyProcedureSpecificAdditions { get; set; }
    /// <summary>When on, the parts switched on by the Exclude…FromMarginCalculation flags carry no margin.</summary>
    [ObservableProperty] public partial bool ApplyEnhancedMarginSettings { get; set; }
    [ObservableProperty] public partial bool ExcludeWorkstepsFromMarginCalculation { get; set; }
    [ObservableProperty] public partial bool ExcludeHandlingFeeFromMarginCalculation { get; set; }
    [ObservableProperty] public partial bool ExcludeMaterialCostsFromMarginCalculation { get; set; }
    /// <summary>Excludes machine and energy costs.</summary>
    [ObservableProperty] public partial bool ExcludePrinterCostsFromMarginCalculation { get; set; }
    /// <summary>When on, the handling fee is charged once per print file instead of once per calculation.</summary>
    [ObservableProperty] public partial bool ApplyHandlingFeePerFile { get; set; } = true;
    [ObservableProperty] public partial bool IsDeleted { get; set; }
    #endregion
}
