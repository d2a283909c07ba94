/*
 * Builds in code the view for one list item: the attribute name sits on the left and its value on
 * the right. LoadDataTemplate creates a Grid with two Labels and binds their text to Attribute and
 * Value of the item. FindStyle styles the labels by looking each key up first in root, when that
 * is a resource dictionary, and then in the application's resources.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates {
    using TelmeNia.Print3d.SQLite;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;

    public partial class ListViewItemTemplates : Microsoft.Maui.Controls.ResourceDictionary {

        private sealed partial class MaterialAttributeItemTemplate {

            internal object LoadDataTemplate() {
                // The Star column takes whatever width is left, while the Auto column keeps the
                // value at its natural width.
                var _rootGrid = new Grid {
                    StyleId = "Grid",
                    Padding = new Thickness(16, 12),
                    ColumnSpacing = 16D,
                    RowSpacing = 2D,
                    ColumnDefinitions = {
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)
                    }
                };

                var _firstColumnLabel = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = FindStyle("Style.Core.Label.Default")
                };
                // The binding path is resolved against each item's BindingContext; nameof keeps it
                // in step with the property name.
                _firstColumnLabel.SetBinding(Label.TextProperty, new Binding(nameof(Material3dAttribute.Attribute)));
                _rootGrid.Children.Add(_firstColumnLabel);

                var _lastColumnLabel = new Label {
                    Style = FindStyle("Style.Core.Label.Primary")
                };
                // No row is set, so both labels stay in row 0, side by side.
                Grid.SetColumn(_lastColumnLabel, 1);
                _lastColumnLabel.SetBinding(Label.TextProperty, new Binding(nameof(Material3dAttribute.Value)));
                _rootGrid.Children.Add(_lastColumnLabel);

                return _rootGrid;
            }

            private Style FindStyle(string key) {
                // The comparison with true is needed because ?. yields a nullable bool. A key
                // found with a non-Style value returns null here and does not fall back to the
                // application's resources.
                if ((root as ResourceDictionary)?.TryGetValue(key, out var value) == true)
                    return value as Style;
                if (Application.Current?.Resources?.TryGetValue(key, out value) == true)
                    return value as Style;
                // A null style leaves the label with its default look.
                return null;
            }
        }
    }
}
