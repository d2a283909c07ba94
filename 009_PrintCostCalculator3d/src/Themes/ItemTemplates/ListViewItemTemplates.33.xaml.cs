/*
 * Builds in code the visual tree for one list row describing a package. The row shows an icon, the
 * package name followed by its manufacturer in parentheses, and the price per package size.
 * LoadDataTemplate creates a three-column Grid and fills it with labels bound to the item's Name,
 * Manufacturer.Name, PackagePrice and PackageSize. Styles and colors come from
 * LookupStaticResource, which searches root before the application's resources.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    /// <summary>
    /// A set of templates for the list view data representation
    /// </summary>
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        private sealed partial class ItemPackageTemplate
        {
            internal object LoadDataTemplate()
            {
                // The two Auto columns fit the icon and the price to their content, and the Star
                // column gives whatever width is left to the name.
                Grid grid = new()
                {
                    StyleId = "Grid",
                    Padding = new Thickness(8d, 6d),
                    ColumnSpacing = 8d,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto),
                    },
                };

                Label iconLabel = new()
                {
                    Text = MaterialIcons.ScrewMachineFlatTop,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                };
                iconLabel.SetValue(VisualElement.StyleProperty, LookupStaticResource("Style.Core.Label.Icon.MaterialDesign"));
                // The font size is a local value, so it takes precedence over any size the icon
                // style sets.
                iconLabel.FontSize = 12d;
                // No column is set, so the icon stays in column 0.
                grid.Children.Add(iconLabel);

                Label nameLabel = new()
                {
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetValue(VisualElement.StyleProperty, LookupStaticResource("Style.Core.Label.Default"));
                Span nameSpan = new();
                nameSpan.SetBinding(Span.TextProperty, new Binding("Name"));
                Span manufacturerSpan = new();
                manufacturerSpan.SetBinding(Span.TextProperty, new Binding("Manufacturer.Name"));
                // The spans render, for example, "PLA Basic (Maker)" from a Name of "PLA Basic"
                // and a manufacturer name of "Maker".
                FormattedString nameText = new();
                nameText.Spans.Add(nameSpan);
                nameText.Spans.Add(new Span { Text = " (" });
                nameText.Spans.Add(manufacturerSpan);
                nameText.Spans.Add(new Span { Text = ")" });
                nameLabel.FormattedText = nameText;
                grid.Children.Add(nameLabel);

                // The price and size labels sit next to each other in column 2, so the size reads
                // as the unit of the price.
                HorizontalStackLayout priceLayout = new();
                Grid.SetColumn(priceLayout, 2);

                Label priceLabel = new()
                {
                    VerticalTextAlignment = TextAlignment.Center,
                };
                priceLabel.SetValue(VisualElement.StyleProperty, LookupStaticResource("Style.Core.Label.Primary"));
                // The local text color overrides any color the Primary style sets.
                priceLabel.SetValue(Label.TextColorProperty, LookupStaticResource("Green"));
                // The C format uses the current culture's currency, so 24.5 shows as "$24.50"
                // under en-US.
                priceLabel.SetBinding(Label.TextProperty, new Binding("PackagePrice", stringFormat: "{0:C}"));
                priceLayout.Children.Add(priceLabel);

                Label sizeLabel = new()
                {
                    VerticalTextAlignment = TextAlignment.Center,
                };
                sizeLabel.SetValue(VisualElement.StyleProperty, LookupStaticResource("Style.Core.Label.Default"));
                Span sizeSpan = new();
                sizeSpan.SetBinding(Span.TextProperty, new Binding("PackageSize"));
                FormattedString sizeText = new();
                // The leading "/" makes the column read, for example, "$24.50/1000".
                sizeText.Spans.Add(new Span { Text = "/" });
                sizeText.Spans.Add(sizeSpan);
                sizeLabel.FormattedText = sizeText;
                priceLayout.Children.Add(sizeLabel);

                grid.Children.Add(priceLayout);
                return grid;
            }

            /// <summary>
            /// Returns null when neither dictionary has the key, and callers pass that null
            /// straight to SetValue.
            /// </summary>
            object LookupStaticResource(string key)
            {
                // The local dictionary is searched first, so its entries override application-wide
                // ones with the same key.
                if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object localValue))
                {
                    return localValue;
                }
                if (Application.Current?.Resources is ResourceDictionary appResources && appResources.TryGetValue(key, out object appValue))
                {
                    return appValue;
                }
                return null;
            }
        }
    }
}
