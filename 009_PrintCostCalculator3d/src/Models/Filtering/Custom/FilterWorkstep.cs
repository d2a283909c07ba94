/*
 * Workstep filter by calculation type and categories, both generated observable properties that
 * notify bound views when reassigned.
 */
using TelmeNia.Print3d.Core.Enums;
using CommunityToolkit.Mvvm.ComponentModel;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Models.Filtering.Custom;

public partial class FilterWorkstep : ListViewFilterBase
{
    [ObservableProperty]
    public partial CalculationType Type { get; set; }

    [ObservableProperty]
    public partial List<WorkstepCategory> Categories { get; set; } = [];
}
