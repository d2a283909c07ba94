/*
 * Builds, in code, a list-row template for selecting worksteps. Each row is a two-row,
 * three-column grid: a read-only checkbox mirrors the row's selection state, the name and
 * calculation type are stacked in the middle, and the type and currency-formatted price sit on the
 * right. Styles and a colour are found by key, first in this dictionary and then in the running
 * application's resources, with null as the fallback. Named elements are registered in a name
 * scope created for each row.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates {
    
    
    public partial class ListViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        /// <summary>
        /// Each call returns a new DataTemplate whose factory runs for every row it builds, so each
        /// row gets its own grid, controls and name scope; only the looked-up styles are shared.
        /// </summary>
        private global::Microsoft.Maui.Controls.DataTemplate CreateWorkstepSelectionTemplate() {
            return new global::Microsoft.Maui.Controls.DataTemplate(() => {
                global::Microsoft.Maui.Controls.Grid grid = new global::Microsoft.Maui.Controls.Grid {
                    StyleId = "Grid",
                    Padding = new global::Microsoft.Maui.Thickness(16, 12),
                    ColumnSpacing = 16,
                    RowSpacing = 2,
                    ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection(new global::Microsoft.Maui.Controls.ColumnDefinition[] {
                        new global::Microsoft.Maui.Controls.ColumnDefinition(new global::Microsoft.Maui.GridLength(32, global::Microsoft.Maui.GridUnitType.Absolute)),
                        new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star),
                        new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto)}),
                    RowDefinitions = new global::Microsoft.Maui.Controls.RowDefinitionCollection(new global::Microsoft.Maui.Controls.RowDefinition[] {
                        new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Star),
                        new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Star)}),
                };
                // A fresh scope per row stops the "Grid" and "NotificationLabel" names from
                // clashing across rows.
                global::Microsoft.Maui.Controls.Internals.NameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
                global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(grid, nameScope);
                ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("Grid", grid);

                global::Syncfusion.Maui.Buttons.SfCheckBox checkBox = new global::Syncfusion.Maui.Buttons.SfCheckBox {
                    // Disabled so tapping it cannot toggle it; its checked state only follows the
                    // row's selection.
                    IsEnabled = false,
                };
                // Spanning both rows lets the checkbox sit beside both text lines.
                global::Microsoft.Maui.Controls.Grid.SetRowSpan(checkBox, 2);
                // The source is the nearest ListViewItem ancestor (level 1), not the data item.
                // OneWay means the checkbox never writes back into IsSelected.
                checkBox.SetBinding(global::Syncfusion.Maui.Buttons.SfCheckBox.IsCheckedProperty, new global::Microsoft.Maui.Controls.Binding(
                    "IsSelected",
                    global::Microsoft.Maui.Controls.BindingMode.OneWay,
                    source: new global::Microsoft.Maui.Controls.RelativeBindingSource(
                        global::Microsoft.Maui.Controls.RelativeBindingSourceMode.FindAncestor,
                        typeof(global::Syncfusion.Maui.ListView.ListViewItem),
                        1)));
                grid.Children.Add(checkBox);

                global::Microsoft.Maui.Controls.Label nameLabel = new global::Microsoft.Maui.Controls.Label {
                    // The "as" cast gives null when the key is missing or holds something other
                    // than a Style, leaving the label with default styling instead of throwing.
                    Style = FindStaticResource("Style.Core.Label.Default") as global::Microsoft.Maui.Controls.Style,
                };
                global::Microsoft.Maui.Controls.Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Name"));
                grid.Children.Add(nameLabel);

                global::Microsoft.Maui.Controls.Label calculationTypeLabel = new global::Microsoft.Maui.Controls.Label {
                    Style = FindStaticResource("Style.Core.Label.Small") as global::Microsoft.Maui.Controls.Style,
                };
                global::Microsoft.Maui.Controls.Grid.SetRow(calculationTypeLabel, 1);
                global::Microsoft.Maui.Controls.Grid.SetColumn(calculationTypeLabel, 1);
                calculationTypeLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("CalculationType"));
                grid.Children.Add(calculationTypeLabel);

                global::Microsoft.Maui.Controls.Label typeLabel = new global::Microsoft.Maui.Controls.Label {
                    Style = FindStaticResource("Style.Core.Label.Small") as global::Microsoft.Maui.Controls.Style,
                };
                global::Microsoft.Maui.Controls.Grid.SetColumn(typeLabel, 2);
                typeLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Type"));
                grid.Children.Add(typeLabel);

                global::Microsoft.Maui.Controls.Label notificationLabel = new global::Microsoft.Maui.Controls.Label {
                    StyleId = "NotificationLabel",
                    Style = FindStaticResource("Style.Core.Label.Primary") as global::Microsoft.Maui.Controls.Style,
                };
                ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("NotificationLabel", notificationLabel);
                // The pattern match sets the green only when the key exists and holds a Color;
                // otherwise the text colour from the Primary style stays.
                if (FindStaticResource("Green") is global::Microsoft.Maui.Graphics.Color green) {
                    notificationLabel.TextColor = green;
                }
                global::Microsoft.Maui.Controls.Grid.SetRow(notificationLabel, 1);
                global::Microsoft.Maui.Controls.Grid.SetColumn(notificationLabel, 2);
                // "{0:C}" formats Price as currency in the current culture; for example, 12.5
                // shows as "$12.50" under en-US.
                notificationLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Price", stringFormat: "{0:C}"));
                grid.Children.Add(notificationLabel);

                return grid;
            });
        }
        
        /// <summary>
        /// Returns the first match, so a key in this dictionary shadows the same key in the
        /// application's resources.
        /// </summary>
        private object FindStaticResource(string key) {
            if (TryGetValue(key, out object value)) {
                return value;
            }
            // The "?." with "== true" treats a missing Application.Current as not found, so the
            // method falls through to null instead of throwing.
            if (global::Microsoft.Maui.Controls.Application.Current?.Resources.TryGetValue(key, out value) == true) {
                return value;
            }
            return null;
        }
    }
}
