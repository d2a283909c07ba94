namespace TelmeNia.Parser.Gcode.Slicer;

/// <summary>The printer settings the G-code parser needs to turn moves into amounts.</summary>
public class SlicerPrinterConfiguration
{
    /// <summary>The settings of a common FDM printer (1.75 mm filament).</summary>
    public static SlicerPrinterConfiguration Default { get; } = new();

    /// <summary>Diameter of the filament in mm, used to turn the extruded length into a volume.</summary>
    public double FilamentDiameter { get; set; } = 1.75;
}
