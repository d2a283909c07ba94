/*
 * Holds the state of one list-view filter: whether it is active, a timestamp, which filter it is,
 * its Syncfusion sort descriptors, and a search text with the properties to search.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PrintCostCalculator3d.Enums;
using Syncfusion.Maui.DataSource;

namespace PrintCostCalculator3d.Models.Filtering;

public partial class ListViewFilterBase : ObservableObject
{
    #region Properties

    [ObservableProperty]
    public partial bool IsActive { get; set; }
    [ObservableProperty]
    public partial DateTime TimeStamp { get; set; } = DateTime.MinValue;

    [ObservableProperty]
    public partial FilterIdentifier Identifier { get; set; }

    [ObservableProperty]
    public partial List<SortDescriptor> SortDescriptors { get; set; } = [];

    [ObservableProperty]
    public partial string SearchText { get; set; } = string.Empty;

    [ObservableProperty]
    public partial List<ListViewFilterProperty> SearchedPropertiesList { get; set; } = [];

    #endregion
}
