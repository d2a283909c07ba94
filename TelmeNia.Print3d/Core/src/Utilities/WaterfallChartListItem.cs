namespace TelmeNia.Print3d.Core.Utilities;

/// <summary>
/// One bar of a waterfall chart: a step of <see cref="Value"/>, or, with <see cref="IsSummary"/>, the running total.
/// </summary>
public partial class WaterfallChartListItem : ObservableObject
{
    #region Properties
    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial double Value { get; set; }
    [ObservableProperty] public partial bool IsSummary { get; set; }
    #endregion
}
