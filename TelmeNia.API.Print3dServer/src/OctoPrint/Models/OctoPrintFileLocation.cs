namespace TelmeNia.API.OctoPrint.Models;

/// <summary>
/// A place OctoPrint keeps files: its own storage ("local") or the printer's SD card ("sdcard").
/// </summary>
public class OctoPrintFileLocation
{
    public string Location { get; set; } = string.Empty;

    /// <summary>The locations in the order a view offers them, local storage first.</summary>
    public static List<OctoPrintFileLocation> GetList() => [new() { Location = "local" }, new() { Location = "sdcard" }];
}
