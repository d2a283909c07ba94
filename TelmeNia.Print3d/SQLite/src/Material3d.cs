namespace TelmeNia.Print3d.SQLite;

/// <summary>A material: its family and type, and the price of one package of <see cref="PackageSize"/> <see cref="Unit"/>.</summary>
[Table("Materials")]
public partial class Material3d : Entity3d, IDeletable
{
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial string SKU { get; set; } = string.Empty;
    [ObservableProperty] public partial Material3dFamily MaterialFamily { get; set; }
    [ObservableProperty, Ignore] public partial Material3dType? TypeOfMaterial { get; set; }
    [ObservableProperty, Ignore] public partial Manufacturer? Manufacturer { get; set; }
    /// <summary>The price of one package.</summary>
    [ObservableProperty] public partial double UnitPrice { get; set; }
    [ObservableProperty] public partial double PackageSize { get; set; }
    [ObservableProperty] public partial Unit Unit { get; set; }
    /// <summary>Density in g/cm³.</summary>
    [ObservableProperty] public partial double Density { get; set; }
    /// <summary>Kilograms per litre (resin).</summary>
    [ObservableProperty] public partial double FactorLToKg { get; set; }
    /// <summary>The colour as hex code (e.g. "#FF0000").</summary>
    [ObservableProperty] public partial string ColorCode { get; set; } = string.Empty;
    [ObservableProperty, Ignore] public partial List<Material3dAttribute> Attributes { get; set; } = [];
    /// <summary>Procedure values of the material, e.g. the recovering (refresh) rate of a powder.</summary>
    [ObservableProperty, Ignore] public partial List<Material3dProcedureAttribute> ProcedureAttributes { get; set; } = [];
    [ObservableProperty] public partial bool IsDeleted { get; set; }
}

/// <summary>A kind of material of a family (e.g. PLA of the filaments) with its polymer.</summary>
[Table("MaterialTypes")]
public partial class Material3dType : Entity3d
{
    public Material3dType() { }
    public Material3dType(Guid id, Material3dFamily family, string material, string polymer = "")
    {
        Id = id;
        Family = family;
        Material = material;
        Polymer = polymer;
    }

    [ObservableProperty] public partial Material3dFamily Family { get; set; }
    [ObservableProperty] public partial string Material { get; set; } = string.Empty;
    [ObservableProperty] public partial string Polymer { get; set; } = string.Empty;
}

/// <summary>A material used in a print job with its share.</summary>
public partial class Material3dUsage : Entity3d
{
    [ObservableProperty] public partial Material3d? Material { get; set; }
    /// <summary>The share as a fraction (0.25 = a quarter).</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(Percentage))] public partial double PercentageValue { get; set; }
    /// <summary>The share in percent.</summary>
    public double Percentage => PercentageValue * 100;
}

/// <summary>A named value of a material.</summary>
public partial class Material3dAttribute : ObservableObject
{
    [ObservableProperty] public partial string Attribute { get; set; } = string.Empty;
    [ObservableProperty] public partial double Value { get; set; }
}

/// <summary>A procedure value of a material (e.g. <see cref="ProcedureAttribute.RecoveringRate"/>).</summary>
public partial class Material3dProcedureAttribute : ObservableObject
{
    [ObservableProperty] public partial Material3dFamily Family { get; set; }
    [ObservableProperty] public partial ProcedureAttribute Attribute { get; set; }
    [ObservableProperty] public partial double Value { get; set; }
}

/// <summary>A manufacturer of materials, printers and items.</summary>
[Table("Manufacturers")]
public partial class Manufacturer : Entity3d
{
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial string DebitorNumber { get; set; } = string.Empty;
    [ObservableProperty] public partial string Website { get; set; } = string.Empty;
    [ObservableProperty] public partial bool IsActive { get; set; }
}
