/*
 * OctoPrint file filter holding location properties, a selected location, a current path and an
 * ignore-path flag.
 */
using TelmeNia.API.OctoPrint.Models;

namespace PrintCostCalculator3d.Models.Filtering.Custom;

public class FilterOctoPrintModel : ListViewFilterBase
{
    public List<ListViewFilterProperty> FileLocationPropertiesList { get; set; } = [];

    /// <summary>
    /// Each new filter starts with the first entry that GetList returns.
    /// </summary>
    public OctoPrintFileLocation Location { get; set; } = OctoPrintFileLocation.GetList()[0];
    public string CurrentPath { get; set; } = string.Empty;
    public bool IgnorePath { get; set; }
}
