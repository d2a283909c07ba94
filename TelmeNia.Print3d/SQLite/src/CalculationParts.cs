namespace TelmeNia.Print3d.SQLite;

/// <summary>An entry of a calculation that the user can remove from it (a print job, a workstep or an item).</summary>
public abstract partial class CalculationItem : Entity3d;

/// <summary>A rate of a calculation: tax (<see cref="CalculationAttributeType.AdditionRate"/>), margin
/// (<see cref="CalculationAttributeType.RevenueMargin"/>) or a flat fee (<see cref="CalculationAttributeType.AdditionFlat"/>).</summary>
public partial class CalculationAttribute : ObservableObject
{
    /// <summary>The name; its lowercase form names the cost item (e.g. "tax", "margin", "handlingfee").</summary>
    [ObservableProperty] public partial string Attribute { get; set; } = string.Empty;
    [ObservableProperty] public partial CalculationAttributeType Type { get; set; }
    [ObservableProperty] public partial double Value { get; set; }
    /// <summary>When on, <see cref="Value"/> is a percentage of the costs it applies to; otherwise an amount.</summary>
    [ObservableProperty] public partial bool IsPercentageValue { get; set; }
    [ObservableProperty] public partial bool SkipForCalculation { get; set; }
}

/// <summary>Procedure-specific costs (wear and consumables) for the jobs of one material family.</summary>
public partial class CalculationProcedureAttribute : ObservableObject
{
    [ObservableProperty] public partial ProcedureAttribute Attribute { get; set; }
    [ObservableProperty] public partial Material3dFamily Family { get; set; }
    [ObservableProperty] public partial List<CalculationProcedureParameter> Parameters { get; set; } = [];
    [ObservableProperty] public partial CalculationLevel Level { get; set; }
    /// <summary>Charged for each matching print file; otherwise once per calculation.</summary>
    [ObservableProperty] public partial bool PerFile { get; set; }
    /// <summary>Multiplied by the printed quantity.</summary>
    [ObservableProperty] public partial bool PerPiece { get; set; }
}

/// <summary>One consumable of a procedure attribute. <see cref="Value"/> is a cost per print job, or
/// for <see cref="ProcedureParameter.ConsumeRefreshPowder"/> the amount of powder in the build area.</summary>
public partial class CalculationProcedureParameter : ObservableObject
{
    [ObservableProperty] public partial ProcedureParameter Type { get; set; }
    [ObservableProperty] public partial double Value { get; set; }
    /// <summary>The inputs the value was made from (e.g. "replacementcosts", "wearfactor").</summary>
    [ObservableProperty] public partial List<CalculationProcedureParameterAddition> Additions { get; set; } = [];
}

/// <summary>A named input of a procedure parameter.</summary>
public partial class CalculationProcedureParameterAddition : ObservableObject
{
    public CalculationProcedureParameterAddition() { }
    public CalculationProcedureParameterAddition(string name, double value) { Name = name; Value = value; }

    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial double Value { get; set; }
}
