/*
 * Builds in code the row layout that a Syncfusion list view shows for one workstep usage entry.
 * The layout is a five-column, two-row grid holding a read-only check box, the name and
 * calculation type, a formatted total, a usage line that reads as either duration or quantity, and
 * the type and price. Each label binds to paths on the row's data context. Styles and colors are
 * looked up by key through GetResource from the running application's resources, so
 * LoadDataTemplate needs those resources loaded first, or every lookup yields null.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    /// <summary>
    /// ListViewItemTemplates
    /// </summary>
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        private sealed partial class WorkstepUsageItemTemplate
        {
            /// <summary>
            /// Creates a fresh element tree on every call and returns it typed as object, so each
            /// row gets its own grid and bindings.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Column widths are 32 for the check box, star for the name and calculation type,
                // then three auto columns for the total, the usage and the type/price pair. The
                // two star rows split the height equally.
                Grid grid = new()
                {
                    StyleId = "Grid",
                    Padding = new Thickness(16, 12),
                    ColumnSpacing = 16,
                    RowSpacing = 2,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(32)),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Auto),
                    },
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Star),
                    },
                };

                // Disabled so the user cannot toggle it, which leaves the binding below as its
                // only source of state.
                SfCheckBox checkBox = new()
                {
                    IsEnabled = false,
                };
                Grid.SetRowSpan(checkBox, 2);
                // Binds to IsSelected on the nearest ListViewItem ancestor (level 1). One-way
                // means the box mirrors list selection and never writes back to it.
                checkBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
                    "IsSelected",
                    BindingMode.OneWay,
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
                grid.Children.Add(checkBox);

                Label nameLabel = new();
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetValue(VisualElement.StyleProperty, GetResource("Style.Core.Label.Default"));
                nameLabel.SetBinding(Label.TextProperty, new Binding("Workstep.Name"));
                grid.Children.Add(nameLabel);

                Label calculationTypeLabel = new();
                Grid.SetRow(calculationTypeLabel, 1);
                Grid.SetColumn(calculationTypeLabel, 1);
                calculationTypeLabel.SetValue(VisualElement.StyleProperty, GetResource("Style.Core.Label.Small"));
                calculationTypeLabel.SetBinding(Label.TextProperty, new Binding("Workstep.CalculationType"));
                grid.Children.Add(calculationTypeLabel);

                Label totalLabel = new()
                {
                    Margin = new Thickness(2, 4),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetColumn(totalLabel, 2);
                Grid.SetRowSpan(totalLabel, 2);
                totalLabel.SetValue(VisualElement.StyleProperty, GetResource("Style.Core.Label.Default"));
                Span totalCostsSpan = new();
                // C2 gives currency with two decimals in the current culture, for example 12.5
                // becomes "$12.50" under en-US.
                totalCostsSpan.SetBinding(Span.TextProperty, new Binding("TotalCosts", stringFormat: "{0:C2}"));
                totalLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = Strings.Total },
                        new Span { Text = ": " },
                        totalCostsSpan,
                    },
                };
                grid.Children.Add(totalLabel);

                Label usageLabel = new()
                {
                    Margin = new Thickness(2, 4),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetColumn(usageLabel, 3);
                Grid.SetRowSpan(usageLabel, 2);

                Span durationValueSpan = new();
                durationValueSpan.SetBinding(Span.TextProperty, new Binding("UsageParameter.Value"));
                // Fires when the bound ParameterType equals "Duration" and swaps in the duration
                // text with the hours unit.
                DataTrigger durationTrigger = new(typeof(Label))
                {
                    Binding = new Binding("UsageParameter.ParameterType"),
                    Value = "Duration",
                };
                durationTrigger.Setters.Add(new Setter
                {
                    Property = Label.FormattedTextProperty,
                    Value = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = Strings.Duration },
                            new Span { Text = ": " },
                            durationValueSpan,
                            new Span { Text = " " },
                            new Span { Text = Strings.HourHours },
                        },
                    },
                });

                Span quantityValueSpan = new();
                quantityValueSpan.SetBinding(Span.TextProperty, new Binding("UsageParameter.Value"));
                // The style's own setter supplies the quantity text as the default, and the
                // trigger overrides it while matched. FormattedText is set only through this
                // style, so assigning it directly on the label would override both cases.
                Style usageStyle = new(typeof(Label))
                {
                    BasedOn = GetResource("Style.Core.Label.Default") as Style,
                };
                // The trigger is attached to the style rather than to the label, so it is active
                // wherever this style applies.
                usageStyle.Triggers.Add(durationTrigger);
                usageStyle.Setters.Add(new Setter
                {
                    Property = Label.FormattedTextProperty,
                    Value = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = Strings.Quantity },
                            new Span { Text = ": " },
                            quantityValueSpan,
                            new Span { Text = " " },
                            new Span { Text = Strings.PiecePieces },
                        },
                    },
                });
                usageLabel.Style = usageStyle;
                grid.Children.Add(usageLabel);

                Label typeLabel = new();
                Grid.SetColumn(typeLabel, 4);
                typeLabel.SetValue(VisualElement.StyleProperty, GetResource("Style.Core.Label.Small"));
                typeLabel.SetBinding(Label.TextProperty, new Binding("Workstep.Type"));
                grid.Children.Add(typeLabel);

                Label priceLabel = new();
                Grid.SetRow(priceLabel, 1);
                Grid.SetColumn(priceLabel, 4);
                priceLabel.SetValue(VisualElement.StyleProperty, GetResource("Style.Core.Label.Primary"));
                // A locally set TextColor takes precedence over any text color in the Primary
                // style.
                priceLabel.SetValue(Label.TextColorProperty, GetResource("Green"));
                // Plain C uses the culture's default number of currency decimals instead of a
                // fixed two.
                priceLabel.SetBinding(Label.TextProperty, new Binding("Workstep.Price", stringFormat: "{0:C}"));
                grid.Children.Add(priceLabel);

                return grid;
            }

            /// <summary>
            /// Returns null when there is no current application or the key is absent. Callers pass
            /// the result straight into style and color properties, so a missing key leaves a label
            /// with default appearance instead of throwing.
            /// </summary>
            private static object GetResource(string key)
            {
                if (Application.Current?.Resources is ResourceDictionary resources && resources.TryGetValue(key, out object value))
                    return value;
                return null;
            }
        }
    }
}
