/*
 * Hourly-rate filter that narrows entries by a list of printers.
 */
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Models.Filtering.Custom;

public class FilterMachineHourlyRate : ListViewFilterBase
{
    public List<Printer3d> Printers { get; set; } = [];
}
