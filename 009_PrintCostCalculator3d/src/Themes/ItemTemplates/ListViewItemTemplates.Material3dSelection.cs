/*
 * Builds, in code, the visual row used to show one material selection item. It is a four-column
 * grid holding a colour swatch, a "Name (Manufacturer)" label and a small material-type label,
 * each bound to the row's binding context. Converters and styles come from FindResource.
 * FindResource checks root when that is a ResourceDictionary, then the application's resources,
 * and throws when neither has the key. Each LoadDataTemplate call returns a fresh Grid with its
 * own name scope, so rows share no view objects.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates
        : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        private sealed partial class MaterialSelectionRowTemplate
        {
            internal object LoadDataTemplate()
            {
                // The grid gets its own NameScope and registers itself under "Grid", so name
                // lookups inside one row resolve to that row's grid.
                global::Microsoft.Maui.Controls.Grid grid = new global::Microsoft.Maui.Controls.Grid();
                global::Microsoft.Maui.Controls.Internals.NameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
                global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(grid, nameScope);
                ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("Grid", grid);
                // StyleId is filled from the registered name only when nothing has set it yet.
                if (grid.StyleId is null)
                {
                    grid.StyleId = "Grid";
                }
                grid.Padding = new global::Microsoft.Maui.Thickness(8d, 6d);
                grid.ColumnSpacing = 8d;
                // Columns 0, 1 and 3 size to content and column 2 takes the remaining width. This
                // lets a long name shrink or wrap while the swatch and material text keep their
                // natural size.
                grid.ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection(
                    new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto),
                    new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto),
                    new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star),
                    new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto));

                global::Microsoft.Maui.Controls.Border colorBorder = new global::Microsoft.Maui.Controls.Border();
                // The swatch starts at the default column 0 and spans columns 0 and 1. No other
                // child uses those columns, so they size to the 24-unit swatch.
                global::Microsoft.Maui.Controls.Grid.SetColumnSpan(colorBorder, 2);
                // The converter resource is cast to IValueConverter, so a resource under that key
                // of any other type fails with InvalidCastException when the row is built.
                colorBorder.SetBinding(
                    global::Microsoft.Maui.Controls.VisualElement.BackgroundProperty,
                    new global::Microsoft.Maui.Controls.Binding(
                        "ColorCode",
                        global::Microsoft.Maui.Controls.BindingMode.OneWay,
                        (global::Microsoft.Maui.Controls.IValueConverter)FindResource("StringToColorConverter")));
                colorBorder.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindResource("Style.Core.Border.PanelCardView"));
                colorBorder.VerticalOptions = global::Microsoft.Maui.Controls.LayoutOptions.Center;
                colorBorder.WidthRequest = 24d;
                colorBorder.HeightRequest = 24d;
                colorBorder.Margin = new global::Microsoft.Maui.Thickness(0d);
                grid.Children.Add(colorBorder);

                global::Microsoft.Maui.Controls.Label nameLabel = new global::Microsoft.Maui.Controls.Label();
                global::Microsoft.Maui.Controls.Grid.SetColumn(nameLabel, 2);
                nameLabel.VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
                nameLabel.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
                // The name is assembled from four spans rather than one bound string, so each part
                // updates through its own binding. For example, Name "PLA" and Manufacturer.Name
                // "Brand" display as "PLA (Brand)".
                global::Microsoft.Maui.Controls.FormattedString formattedName = new global::Microsoft.Maui.Controls.FormattedString();
                global::Microsoft.Maui.Controls.Span nameSpan = new global::Microsoft.Maui.Controls.Span();
                nameSpan.SetBinding(global::Microsoft.Maui.Controls.Span.TextProperty, new global::Microsoft.Maui.Controls.Binding("Name"));
                formattedName.Spans.Add(nameSpan);
                formattedName.Spans.Add(new global::Microsoft.Maui.Controls.Span { Text = " (" });
                global::Microsoft.Maui.Controls.Span manufacturerSpan = new global::Microsoft.Maui.Controls.Span();
                // If Manufacturer is null the path does not resolve and this span stays empty,
                // leaving "PLA ()".
                manufacturerSpan.SetBinding(global::Microsoft.Maui.Controls.Span.TextProperty, new global::Microsoft.Maui.Controls.Binding("Manufacturer.Name"));
                formattedName.Spans.Add(manufacturerSpan);
                formattedName.Spans.Add(new global::Microsoft.Maui.Controls.Span { Text = ")" });
                nameLabel.FormattedText = formattedName;
                grid.Children.Add(nameLabel);

                global::Microsoft.Maui.Controls.Label materialLabel = new global::Microsoft.Maui.Controls.Label();
                global::Microsoft.Maui.Controls.Grid.SetColumn(materialLabel, 3);
                materialLabel.VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center;
                materialLabel.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
                // The material text binds through the nested path TypeOfMaterial.Material in the
                // default binding mode.
                materialLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("TypeOfMaterial.Material"));
                grid.Children.Add(materialLabel);

                return grid;
            }

            private object FindResource(string key)
            {
                object value;
                // A key found in root wins over the same key in the application resources.
                if (root is global::Microsoft.Maui.Controls.ResourceDictionary dictionary && dictionary.TryGetValue(key, out value))
                {
                    return value;
                }
                // When Application.Current is null there are no application resources to search,
                // and the lookup falls through to the exception.
                global::Microsoft.Maui.Controls.ResourceDictionary appResources = global::Microsoft.Maui.Controls.Application.Current?.Resources;
                if (appResources is not null && appResources.TryGetValue(key, out value))
                {
                    return value;
                }
                throw new global::System.Collections.Generic.KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
