namespace TelmeNia.Print3d.SQLite;

/// <summary>A work step (e.g. sanding) charged per piece or per hour.</summary>
[Table("Worksteps")]
public partial class Workstep : Entity3d, IDeletable
{
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    /// <summary>Price per piece (<see cref="CalculationType.Price"/>) or per hour (<see cref="CalculationType.Time"/>).</summary>
    [ObservableProperty] public partial double Price { get; set; }
    [ObservableProperty] public partial CalculationType CalculationType { get; set; }
    [ObservableProperty] public partial WorkstepType Type { get; set; }
    [ObservableProperty, Ignore] public partial WorkstepCategory? Category { get; set; }
    [ObservableProperty] public partial bool IsDeleted { get; set; }
}

[Table("WorkstepCategories")]
public partial class WorkstepCategory : Entity3d, IDeletable
{
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial bool IsDeleted { get; set; }
}

/// <summary>A workstep used in a calculation with its quantity or duration.</summary>
public partial class WorkstepUsage : CalculationItem
{
    [ObservableProperty, NotifyPropertyChangedFor(nameof(TotalCosts))] public partial Workstep? Workstep { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(TotalCosts))] public partial WorkstepUsageParameter? UsageParameter { get; set; }
    /// <summary>Price × quantity (or hours); one piece without a parameter.</summary>
    public double TotalCosts => (Workstep?.Price ?? 0) * (UsageParameter?.Value ?? 1);
}

/// <summary>The quantity or the hours of a workstep usage.</summary>
public partial class WorkstepUsageParameter : ObservableObject
{
    [ObservableProperty] public partial double Value { get; set; }
    [ObservableProperty] public partial WorkstepUsageParameterType ParameterType { get; set; }
}

/// <summary>An additional item (e.g. screws or magnets) sold in packages.</summary>
[Table("Items")]
public partial class Item3d : Entity3d, IDeletable
{
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial string SKU { get; set; } = string.Empty;
    [ObservableProperty] public partial string Note { get; set; } = string.Empty;
    [ObservableProperty] public partial string Uri { get; set; } = string.Empty;
    [ObservableProperty] public partial string SafetyDatasheet { get; set; } = string.Empty;
    [ObservableProperty] public partial string TechnicalDatasheet { get; set; } = string.Empty;
    [ObservableProperty, Ignore] public partial Manufacturer? Manufacturer { get; set; }
    [ObservableProperty] public partial double PackagePrice { get; set; }
    [ObservableProperty] public partial double PackageSize { get; set; }
    /// <summary>Tax rate in percent contained in <see cref="PackagePrice"/> when <see cref="PriceIncludesTax"/>.</summary>
    [ObservableProperty] public partial double Tax { get; set; }
    [ObservableProperty] public partial bool PriceIncludesTax { get; set; }
    [ObservableProperty] public partial bool IsDeleted { get; set; }
}

/// <summary>An item used in a calculation or print job with its quantity, optionally linked to a print file.</summary>
[Table("ItemUsages")]
public partial class Item3dUsage : CalculationItem
{
    [ObservableProperty, Ignore, NotifyPropertyChangedFor(nameof(TotalCosts))] public partial Item3d? Item { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(TotalCosts))] public partial double Quantity { get; set; }
    [ObservableProperty] public partial bool LinkedToFile { get; set; }
    [ObservableProperty, Ignore] public partial File3d? File { get; set; }
    /// <summary>The net price: package price per piece (without the tax it includes) × quantity.</summary>
    public double TotalCosts => Item is { PackageSize: > 0 } item ? item.PackagePrice / item.PackageSize / (item.PriceIncludesTax ? 1 + item.Tax / 100 : 1) * Quantity : 0;
}

/// <summary>A user-defined cost added to the jobs of a material family.</summary>
[Table("ProcedureAdditions")]
public partial class ProcedureAddition : Entity3d
{
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial string Description { get; set; } = string.Empty;
    [ObservableProperty] public partial string ToolTip { get; set; } = string.Empty;
    [ObservableProperty] public partial bool Enabled { get; set; }
    [ObservableProperty] public partial ProcedureAdditionTarget Target { get; set; }
    [ObservableProperty] public partial Material3dFamily TargetFamily { get; set; }
    [ObservableProperty, Ignore] public partial List<ProcedureCalculationParameter> Parameters { get; set; } = [];
}

/// <summary>A cost of a procedure addition, by weight (price per 100 × wear factor) or by piece.</summary>
[Table("ProcedureCalculationParameters")]
public partial class ProcedureCalculationParameter : Entity3d
{
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial string Description { get; set; } = string.Empty;
    [ObservableProperty] public partial ProcedureCalculationType Type { get; set; }
    [ObservableProperty] public partial double Price { get; set; }
    [ObservableProperty] public partial double QuantityInPackage { get; set; }
    [ObservableProperty] public partial double AmountTakenForCalculation { get; set; }
    [ObservableProperty] public partial double WearFactor { get; set; }

    /// <summary>The cost per print job: (Price / 100) × WearFactor by weight, (Price / QuantityInPackage) × amount by piece.</summary>
    public double CalculatedPrice => Type switch
    {
        ProcedureCalculationType.Weight => Price / 100 * WearFactor,
        _ => QuantityInPackage > 0 ? Price / QuantityInPackage * AmountTakenForCalculation : 0,
    };
}
