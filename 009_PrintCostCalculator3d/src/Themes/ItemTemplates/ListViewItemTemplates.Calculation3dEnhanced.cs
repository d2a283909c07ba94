/*
 * Builds, in code, the visual tree for one list row showing a calculation: a three-column grid
 * with a fixed icon, the bound name and the bound total cost. Each call to LoadDataTemplate
 * creates a new grid. The labels take their text from the row's binding context, and their styles
 * and colour come from application resources looked up by key through FindResource.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    private sealed partial class CalculationListItemTemplate
    {
        /// <summary>
        /// Returns a new grid on each call, so no controls are shared between rows.
        /// </summary>
        internal object LoadDataTemplate()
        {
            Grid grid = new()
            {
                Padding = new Thickness(8, 6),
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                },
            };
            // Each grid gets its own name scope, so the name "Grid" is registered once per row.
            NameScope nameScope = new();
            NameScope.SetNameScope(grid, nameScope);
            ((INameScope)nameScope).RegisterName("Grid", grid);
            // The ??= keeps any StyleId that is already set. On a new grid it is null, so it
            // becomes "Grid".
            grid.StyleId ??= "Grid";

            // Icon
            Label iconLabel = new()
            {
                Text = MaterialIcons.CalculatorVariantOutline,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
            };
            iconLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Icon.MaterialDesign"));
            // A locally set FontSize takes precedence over any size the style sets.
            iconLabel.FontSize = 12;
            grid.Children.Add(iconLabel);

            // Name
            Label nameLabel = new()
            {
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3dEnhanced.Name)));
            nameLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
            grid.Children.Add(nameLabel);

            // Total costs
            Label costsLabel = new()
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(costsLabel, 2);
            costsLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
            costsLabel.SetValue(Label.TextColorProperty, FindResource("Green"));
            // "C3" formats as currency with three decimals in the current culture. For example,
            // 12.3456 becomes "$12.346" under en-US.
            costsLabel.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3dEnhanced.TotalCosts), stringFormat: "{0:C3}"));
            grid.Children.Add(costsLabel);

            return grid;
        }

        /// <summary>
        /// Returns null when there is no current application or the key is missing. The style or
        /// colour property is then set to null.
        /// </summary>
        static object FindResource(string key) =>
            Application.Current?.Resources is ResourceDictionary resources && resources.TryGetValue(key, out object value)
                ? value
                : null;
    }
}
