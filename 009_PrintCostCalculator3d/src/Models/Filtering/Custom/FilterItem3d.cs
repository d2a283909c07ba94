/*
 * Item filter matching on a SKU string and a list of manufacturers.
 */
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Models.Filtering.Custom;

public class FilterItem3d : ListViewFilterBase
{
    public string SKU { get; set; } = string.Empty;
    public List<Manufacturer> Manufacturers { get; set; } = [];
}
