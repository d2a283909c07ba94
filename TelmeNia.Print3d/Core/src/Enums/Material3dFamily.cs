namespace TelmeNia.Print3d.Core.Enums;

/// <summary>
/// The family of a material. The process names (FDM, SLA, SLS) are aliases of the material
/// names (filament, resin, powder), so a material of family <c>FDM</c> matches a type of family
/// <c>Filament</c>. <c>Enum.GetValues</c> lists each value once per name.
/// </summary>
public enum Material3dFamily
{
    Filament = 0,
    FDM = Filament,
    Resin = 1,
    SLA = Resin,
    Powder = 2,
    SLS = Powder,
    Misc = 3,
}

/// <summary>The printing process of a printer.</summary>
public enum Printer3dType
{
    FDM,
    SLA,
    DLP,
    SLS,
}

/// <summary>A unit of amount; <see cref="Utilities.UnitFactor"/> gives its factor to grams or millilitres.</summary>
public enum Unit
{
    Gram,
    Kilogram,
    Milliliter,
    Liter,
    Piece,
}
