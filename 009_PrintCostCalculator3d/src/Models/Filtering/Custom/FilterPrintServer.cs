/*
 * Print-server filter holding targets in an ObservableCollection, so adding or removing items
 * notifies bound views.
 */
using TelmeNia.API.Print3dServer.Core.Enums;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.Models.Filtering.Custom;

public partial class FilterPrintServer : ListViewFilterBase
{
    [ObservableProperty]
    public partial ObservableCollection<Print3dServerTarget> Targets { get; set; } = [];
}
