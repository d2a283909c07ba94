/*
 * Filter criteria for calculations: selected printers and materials, plus a price range whose two
 * bounds both start at -1.
 */
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Models.Filtering.Custom;

public class FilterCalculation3d : ListViewFilterBase
{
    public List<Printer3d> Printers { get; set; } = [];
    public List<Material3d> Materials { get; set; } = [];

    public double PriceMin { get; set; } = -1;
    public double PriceMax { get; set; } = -1;
}
