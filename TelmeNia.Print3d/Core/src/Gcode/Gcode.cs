namespace TelmeNia.Parser.Gcode;

/// <summary>A G-code file and what <see cref="GcodeParser"/> read from it.</summary>
public class Gcode(string filePath)
{
    #region Properties
    public string FilePath { get; set; } = filePath;
    public string FileName { get; set; } = Path.GetFileName(filePath);
    /// <summary>The slicer that wrote the file, if its header names one.</summary>
    public string? SlicerName { get; set; }
    /// <summary>The print time in hours.</summary>
    public double PrintTime { get; set; }
    /// <summary>The extruded filament length in mm.</summary>
    public double ExtrudedFilamentLength { get; set; }
    /// <summary>The extruded filament volume in cm³.</summary>
    public double ExtrudedFilamentVolume { get; set; }
    /// <summary>The embedded thumbnails (PNG/JPG bytes), smallest first as the slicer writes them.</summary>
    public List<byte[]> Thumbnails { get; set; } = [];
    /// <summary>The position of the file in a processing queue.</summary>
    public int ProcessOrder { get; set; }
    /// <summary>The reading progress in percent.</summary>
    public int Progress { get; set; }
    #endregion
}
