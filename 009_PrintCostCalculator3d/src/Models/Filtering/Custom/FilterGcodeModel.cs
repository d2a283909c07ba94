/*
 * Filter for G-code models; the toolkit generates each property so that it raises change
 * notifications for bound views.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;

namespace PrintCostCalculator3d.Models.Filtering.Custom;

public partial class FilterGcodeModel : ListViewFilterBase
{
    [ObservableProperty]
    public partial List<ListViewFilterProperty> FileLocationPropertiesList { get; set; } = [];

    [ObservableProperty]
    public partial string CurrentPath { get; set; } = string.Empty;
    /// <summary>
    /// Adding or removing items notifies through the collection itself; the generated property
    /// notifies only when the collection is reassigned.
    /// </summary>
    [ObservableProperty]
    public partial ObservableCollection<string> Groups { get; set; } = [];

    [ObservableProperty]
    public partial bool IgnorePath { get; set; }
}
