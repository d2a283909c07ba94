/*
 * Event filter narrowing entries by an error type and an error level.
 */
using PrintCostCalculator3d.Enums;
using TelmeNia.Shared.Core.Enums;

namespace PrintCostCalculator3d.Models.Filtering.Custom;

public class FilterEvent : ListViewFilterBase
{
    public ErrorType Type { get; set; }
    public ErrorLevel Level { get; set; }
}
