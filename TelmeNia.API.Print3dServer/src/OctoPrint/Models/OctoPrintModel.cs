namespace TelmeNia.API.OctoPrint.Models;

/// <summary>
/// An entry of an OctoPrint file list: a file or a folder ("folder") at a path within a location.
/// </summary>
public class OctoPrintModel
{
    public string Path { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public string Location { get; set; } = string.Empty;
}
