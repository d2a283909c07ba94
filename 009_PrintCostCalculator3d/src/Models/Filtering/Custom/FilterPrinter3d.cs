/*
 * Printer filter by manufacturers, printer types and material families; because these are plain
 * Lists, bound views are notified only when a property is reassigned, not when items change.
 */
using TelmeNia.Print3d.Core.Enums;
using CommunityToolkit.Mvvm.ComponentModel;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Models.Filtering.Custom;

public partial class FilterPrinter3d : ListViewFilterBase
{
    [ObservableProperty]
    public partial List<Manufacturer> Manufacturers { get; set; } = [];

    [ObservableProperty]
    public partial List<Printer3dType> Types { get; set; } = [];

    [ObservableProperty]
    public partial List<Material3dFamily> Families { get; set; } = [];
}
