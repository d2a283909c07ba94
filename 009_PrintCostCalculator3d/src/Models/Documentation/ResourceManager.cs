using TelmeNia.Shared.Core.Documentation;

namespace PrintCostCalculator3d.Models.Documentation;

/// <summary>
/// The outside resources (icons) the app shows, as the About page lists them.
/// </summary>
public static class ResourceManager
{
    public static List<ResourceInfo> List { get; } =
    [
        new() { Resource = "Material Design Icons", ResourceUrl = "https://pictogrammers.com/library/mdi/", Description = "Icon font" },
    ];
}
