using TelmeNia.Print3d.Core.Enums;

namespace TelmeNia.Print3d.Core.Utilities;

/// <summary>
/// One cost item of a calculation. <see cref="Name"/> is an entity name or a lowercase key
/// (e.g. "energy", "margin", "tax") that the app translates in place.
/// </summary>
public partial class Calculation3dChartItem : ObservableObject
{
    #region Properties
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial double Value { get; set; }
    [ObservableProperty] public partial CalculationAttributeType AttributeType { get; set; }
    /// <summary>The print file the item belongs to, if any.</summary>
    [ObservableProperty] public partial string? FileName { get; set; }
    /// <summary>The group of the item (the cost category); the chart lists sort by it.</summary>
    [ObservableProperty] public partial string AttributeItem { get; set; } = string.Empty;
    #endregion
}
