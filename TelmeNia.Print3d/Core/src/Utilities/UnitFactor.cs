using TelmeNia.Print3d.Core.Enums;

namespace TelmeNia.Print3d.Core.Utilities;

/// <summary>Factors between the units of amount and the base units gram and millilitre.</summary>
public static class UnitFactor
{
    /// <summary>
    /// Gets how many grams (or millilitres) one <paramref name="unit"/> holds, e.g. 1000 for a kilogram.
    /// A piece counts as 1.
    /// </summary>
    public static double GetUnitFactor(Unit unit) => unit switch
    {
        Unit.Kilogram or Unit.Liter => 1000,
        _ => 1,
    };
}
