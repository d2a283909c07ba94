/*
 * Material filter whose colors, manufacturers, type and families are toolkit-generated properties
 * that notify bound views when reassigned.
 */
using Microsoft.Maui.Graphics;
using TelmeNia.Print3d.Core.Enums;
using CommunityToolkit.Mvvm.ComponentModel;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Models.Filtering.Custom;

public partial class FilterMaterial3d : ListViewFilterBase
{
    [ObservableProperty]
    public partial List<Color> Colors { get; set; } = [];

    [ObservableProperty]
    public partial List<Manufacturer> Manufacturers { get; set; } = [];

    /// <summary>
    /// The full namespace is written out so that this property uses the SQLite Material3dType.
    /// </summary>
    [ObservableProperty]
    public partial TelmeNia.Print3d.SQLite.Material3dType Type { get; set; }

    [ObservableProperty]
    public partial List<Material3dFamily> Families { get; set; } = [];
}
