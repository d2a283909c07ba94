/*
 * Builds in code the visual tree for one material-usage list row. The row is a three-column grid
 * holding a colour swatch, the material and manufacturer names, and a progress bar with a
 * percentage caption. Every element binds to paths on the row's binding context, so one tree
 * layout serves any item. Styles and the colour converter are looked up by key in the application
 * resources while the tree is built, and a missing key leaves that element unstyled or its binding
 * unconverted.
 */
using TelmeNia.Print3d.SQLite;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        private sealed partial class MaterialUsageTemplate
        {
            /// <summary>
            /// Each call creates a fresh tree, so no element is shared between rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                Grid grid = new()
                {
                    StyleId = "Grid",
                    Padding = new Thickness(4.0, 12.0),
                    ColumnSpacing = 16.0,
                    RowSpacing = 2.0,
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(new GridLength(2.0, GridUnitType.Star)),
                        new ColumnDefinition(new GridLength(2.0, GridUnitType.Star))),
                };
                // The grid gets its own name scope with "Grid" registered in it, so a name lookup
                // inside this row resolves to this row's grid and not to another row's.
                NameScope nameScope = new();
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("Grid", grid);

                // Colour swatch of the material
                Border border = new()
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Style = GetResource("Style.Core.Border.Circle") as Style,
                    WidthRequest = 48.0,
                    HeightRequest = 48.0,
                    Margin = new Thickness(0.0, 4.0),
                };
                // The background binds to the string Material.ColorCode through
                // StringToColorConverter; if that key is absent, the converter argument is null
                // and the string is bound unconverted.
                border.SetBinding(VisualElement.BackgroundProperty,
                    new Binding(nameof(Material3dUsage.Material) + ".ColorCode",
                        converter: GetResource("StringToColorConverter") as IValueConverter));
                grid.Children.Add(border);

                // Material and manufacturer name
                Label nameLabel = new()
                {
                    Margin = new Thickness(0.0, 8.0),
                    Style = GetResource("Style.Core.Label.Default") as Style,
                };
                // Column 1 is the first star column; columns 1 and 2 are both 2*, so each takes
                // half the width left after the Auto swatch column.
                Grid.SetColumn(nameLabel, 1);
                Span materialNameSpan = new() { FontAttributes = FontAttributes.Bold };
                materialNameSpan.SetBinding(Span.TextProperty, new Binding("Material.Name"));
                // This span puts the manufacturer name on a second line under the bold material
                // name.
                Span lineBreakSpan = new() { Text = "\r\n" };
                Span manufacturerSpan = new();
                manufacturerSpan.SetBinding(Span.TextProperty, new Binding("Material.Manufacturer.Name"));
                FormattedString nameText = new();
                nameText.Spans.Add(materialNameSpan);
                nameText.Spans.Add(lineBreakSpan);
                nameText.Spans.Add(manufacturerSpan);
                nameLabel.FormattedText = nameText;
                grid.Children.Add(nameLabel);

                // Share of the material
                VerticalStackLayout percentageStack = new();
                Grid.SetColumn(percentageStack, 2);
                ProgressBar progressBar = new();
                // PercentageValue is bound with no converter, so the bar shows it as a fraction of
                // 1, for example 0.25 fills a quarter.
                progressBar.SetBinding(ProgressBar.ProgressProperty, new Binding(nameof(Material3dUsage.PercentageValue)));
                percentageStack.Children.Add(progressBar);

                Label percentageLabel = new()
                {
                    Style = GetResource("Style.Core.Label.Primary") as Style,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                };
                Span percentageSpan = new();
                // Percentage is shown as given and followed by the suffix span, so 25 reads "25 /
                // 100 %"; OneWay means the text never writes back to the item.
                percentageSpan.SetBinding(Span.TextProperty, new Binding(nameof(Material3dUsage.Percentage), BindingMode.OneWay));
                Span percentageSuffixSpan = new() { Text = " / 100 %" };
                FormattedString percentageText = new();
                percentageText.Spans.Add(percentageSpan);
                percentageText.Spans.Add(percentageSuffixSpan);
                percentageLabel.FormattedText = percentageText;
                percentageStack.Children.Add(percentageLabel);
                grid.Children.Add(percentageStack);

                return grid;
            }

            /// <summary>
            /// Returns null when there is no current application or the key is missing; callers
            /// cast with "as", so a resource of the wrong type also ends up null.
            /// </summary>
            static object GetResource(string key) =>
                Application.Current?.Resources is ResourceDictionary resources && resources.TryGetValue(key, out object value)
                    ? value
                    : null;
        }
    }
}
