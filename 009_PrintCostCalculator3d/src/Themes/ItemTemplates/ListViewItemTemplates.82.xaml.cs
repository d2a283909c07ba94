/*
 * Builds the visual for one row of a transaction list. A three-column grid holds a selection
 * checkbox, a date and an amount. The checkbox mirrors the selection state of the surrounding list
 * item, not the row's data. The amount text is green by default and red when the row's IsAddition
 * value is false. Shared styles and colours come from the running application's resources.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        private sealed partial class ail {
            /// <summary>
            /// Each call creates a new, independent element tree, so the list can make one per
            /// visible row.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Microsoft.Maui.Controls.Grid grid = new global::Microsoft.Maui.Controls.Grid {
                    // Gives 16 units of padding left and right and 12 top and bottom; the columns
                    // are 32 fixed, the remaining width, then as wide as the amount needs.
                    Padding = new global::Microsoft.Maui.Thickness(16D, 12D),
                    ColumnSpacing = 16D,
                    RowSpacing = 2D,
                    ColumnDefinitions = new global::Microsoft.Maui.Controls.ColumnDefinitionCollection(
                        new global::Microsoft.Maui.Controls.ColumnDefinition(new global::Microsoft.Maui.GridLength(32D)),
                        new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star),
                        new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto)),
                };
                // Each row gets its own name scope, so registering "Grid" in many rows never
                // collides.
                global::Microsoft.Maui.Controls.Internals.NameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
                global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(grid, nameScope);
                ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("Grid", grid);
                // Sets StyleId only when it is still unset, so an existing value is kept.
                if (grid.StyleId == null) {
                    grid.StyleId = "Grid";
                }

                // Selection indicator, follows the IsSelected state of the hosting list item
                global::Syncfusion.Maui.Buttons.SfCheckBox checkBox = new global::Syncfusion.Maui.Buttons.SfCheckBox {
                    // Disabled so taps don't toggle it; its checked state comes only from the
                    // binding below.
                    IsEnabled = false,
                };
                // FindAncestor with level 1 binds to the nearest ListViewItem above the checkbox,
                // one way, so selection drives the box but never the reverse.
                checkBox.SetBinding(global::Syncfusion.Maui.Buttons.SfCheckBox.IsCheckedProperty,
                    new global::Microsoft.Maui.Controls.Binding("IsSelected", global::Microsoft.Maui.Controls.BindingMode.OneWay,
                        source: new global::Microsoft.Maui.Controls.RelativeBindingSource(
                            global::Microsoft.Maui.Controls.RelativeBindingSourceMode.FindAncestor,
                            typeof(global::Syncfusion.Maui.ListView.ListViewItem), 1)));
                // No column is set, so the checkbox stays in column 0, the 32-unit column.
                grid.Children.Add(checkBox);

                global::Microsoft.Maui.Controls.Label dateLabel = new global::Microsoft.Maui.Controls.Label {
                    Style = (global::Microsoft.Maui.Controls.Style)FindStaticResource("Style.Core.Label.Default"),
                    VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
                };
                global::Microsoft.Maui.Controls.Grid.SetColumn(dateLabel, 1);
                // No explicit source, so this binds to the row's BindingContext, the list item
                // data.
                dateLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("DateTime"));
                grid.Children.Add(dateLabel);

                global::Microsoft.Maui.Controls.Label amountLabel = new global::Microsoft.Maui.Controls.Label {
                    VerticalTextAlignment = global::Microsoft.Maui.TextAlignment.Center,
                };
                global::Microsoft.Maui.Controls.Grid.SetColumn(amountLabel, 2);
                amountLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Amount"));

                global::Microsoft.Maui.Controls.Style amountStyle = new global::Microsoft.Maui.Controls.Style(typeof(global::Microsoft.Maui.Controls.Label)) {
                    // If the key is missing, the lookup returns null and the style has no base.
                    BasedOn = (global::Microsoft.Maui.Controls.Style)FindStaticResource("Style.Core.Label.Primary"),
                };
                // Withdrawals are shown in red
                global::Microsoft.Maui.Controls.DataTrigger withdrawalTrigger = new global::Microsoft.Maui.Controls.DataTrigger(typeof(global::Microsoft.Maui.Controls.Label)) {
                    Binding = new global::Microsoft.Maui.Controls.Binding("IsAddition"),
                    Value = "False",
                };
                // While the trigger matches, this setter overrides the green set in the style's
                // own setters.
                withdrawalTrigger.Setters.Add(new global::Microsoft.Maui.Controls.Setter {
                    Property = global::Microsoft.Maui.Controls.Label.TextColorProperty,
                    Value = FindStaticResource("Red"),
                });
                amountStyle.Triggers.Add(withdrawalTrigger);
                amountStyle.Setters.Add(new global::Microsoft.Maui.Controls.Setter {
                    Property = global::Microsoft.Maui.Controls.Label.TextColorProperty,
                    Value = FindStaticResource("Green"),
                });
                amountLabel.Style = amountStyle;
                grid.Children.Add(amountLabel);
                return grid;
            }

            /// <summary>
            /// Returns null when there is no current Application or the key isn't in its top-level
            /// resources; callers cast the result, so null means no style or colour is applied.
            /// </summary>
            private static object FindStaticResource(string key) {
                global::Microsoft.Maui.Controls.Application application = global::Microsoft.Maui.Controls.Application.Current;
                if (application != null && application.Resources.TryGetValue(key, out object value)) {
                    return value;
                }
                return null;
            }
        }
    }
}
