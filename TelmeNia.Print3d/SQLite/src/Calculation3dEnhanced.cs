using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TelmeNia.Print3d.SQLite;

/// <summary>
/// A calculation of one or more print jobs with worksteps, items, procedure-specific additions and
/// rates. <see cref="CalculateCosts"/> fills the totals and the cost items (see Calculation3dEnhanced.Costs.cs).
/// </summary>
[Table("Calculations")]
public partial class Calculation3dEnhanced : Calculation3d
{
    #region Defaults
    public const double DefaultNozzleReplacementCosts = 30;
    /// <summary>Wear in percent of the replacement costs per print job.</summary>
    public const double DefaultNozzleWearFactorPerPrintJob = 1;
    public const double DefaultPrintSheetReplacementCosts = 40;
    public const double DefaultPrintSheetWearFactorPerPrintJob = 1;
    public const double DefaultGlovesPerPrintJob = 2;
    public const double DefaultGlovesInPackage = 100;
    public const double DefaultGlovesPackagePrice = 30;
    public const double DefaultFiltersPerPrintJob = 1;
    public const double DefaultFiltersInPackage = 150;
    public const double DefaultFiltersPackagePrice = 20;
    public const double DefaultIsopropanolPerPrintJob = 0.25;
    public const double DefaultIsopropanolContainerContent = 5;
    public const double DefaultIsopropanolContainerPrice = 40;
    public const double DefaultResinTankReplacementCosts = 50;
    public const double DefaultResinTankWearFactorPerPrintJob = 1;
    public const double DefaultPowderInBuildArea = 0;
    #endregion

    #region Inputs
    [ObservableProperty, Ignore] public partial List<Print3dInfo> PrintInfos { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<WorkstepUsage> WorkstepUsages { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<Item3dUsage> AdditionalItems { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<CalculationAttribute> Rates { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<ProcedureAddition> ProcedureAdditions { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<CalculationProcedureAttribute> ProcedureAttributes { get; set; } = [];
    [ObservableProperty] public partial double EnergyCostsPerkWh { get; set; } = DefaultEnergyPricePerKiloWattHour;
    /// <summary>Fail rate in percent.</summary>
    [ObservableProperty] public partial double FailRate { get; set; } = DefaultFailRate;
    /// <summary>Share of the printer's power draw in percent.</summary>
    [ObservableProperty] public partial double PowerLevel { get; set; } = DefaultPowerLevel;

    partial void OnPrintInfosChanged(List<Print3dInfo> value) => IsCalculated = false;
    partial void OnWorkstepUsagesChanged(List<WorkstepUsage> value) => IsCalculated = false;
    partial void OnAdditionalItemsChanged(List<Item3dUsage> value) => IsCalculated = false;
    partial void OnRatesChanged(List<CalculationAttribute> value) => IsCalculated = false;
    partial void OnProcedureAdditionsChanged(List<ProcedureAddition> value) => IsCalculated = false;
    partial void OnProcedureAttributesChanged(List<CalculationProcedureAttribute> value) => IsCalculated = false;
    #endregion

    #region Results
    /// <summary>True once <see cref="CalculateCosts"/> ran for the current inputs; not stored.</summary>
    [ObservableProperty, Ignore, JsonIgnore, IgnoreDataMember] public partial bool IsCalculated { get; set; }
    /// <summary>The print time of all jobs in hours.</summary>
    [ObservableProperty] public partial double TotalPrintTime { get; set; }

    /// <summary>The margin rate in percent (the rate of type <see cref="CalculationAttributeType.RevenueMargin"/>).</summary>
    [JsonIgnore, IgnoreDataMember] public double Margin => Rates.Where(r => r.Type == CalculationAttributeType.RevenueMargin).Sum(r => r.Value);
    /// <summary>The flat handling fee (the rate of type <see cref="CalculationAttributeType.AdditionFlat"/>).</summary>
    [JsonIgnore, IgnoreDataMember] public double HandlingFee => Rates.Where(r => r.Type == CalculationAttributeType.AdditionFlat).Sum(r => r.Value);
    /// <summary>The printers of the print jobs, each once.</summary>
    [JsonIgnore, IgnoreDataMember] public List<Printer3d> AvailablePrinters => [.. PrintInfos.Select(p => p.Printer).OfType<Printer3d>().Distinct()];
    /// <summary>The materials of the print jobs, each once.</summary>
    [JsonIgnore, IgnoreDataMember] public List<Material3d> AvailableMaterials => [.. PrintInfos.SelectMany(p => p.Materials).Select(m => m.Material).OfType<Material3d>().Distinct()];

    /// <summary>
    /// A hash of the content (SHA-256 of the JSON without <see cref="Entity3d.Id"/> and <see cref="Calculation3d.Created"/>),
    /// so a re-imported copy of a calculation is found whatever its id.
    /// </summary>
    [JsonIgnore, IgnoreDataMember]
    public string HashCode
    {
        get
        {
            JsonObject json = JsonSerializer.SerializeToNode(this, JsonOptions)!.AsObject();
            json.Remove(nameof(Id));
            json.Remove(nameof(Created));
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(json.ToJsonString())));
        }
    }
    #endregion

    #region Methods
    /// <summary>Removes a print job, workstep or item from the calculation; it has to be calculated again.</summary>
    public void RemoveItemFromCalculation(CalculationItem item)
    {
        bool removed = item switch
        {
            Print3dInfo info => PrintInfos.Remove(info),
            WorkstepUsage usage => WorkstepUsages.Remove(usage),
            Item3dUsage usage => AdditionalItems.Remove(usage),
            _ => false,
        };
        if (!removed) return;
        IsCalculated = false;
        OnPropertyChanged(item switch { Print3dInfo => nameof(PrintInfos), WorkstepUsage => nameof(WorkstepUsages), _ => nameof(AdditionalItems) });
    }
    #endregion
}
