/*
 * Builds in code the visual tree for one row of a list of workstep usage entries: a SwipeView
 * wrapping a two-row, four-column Grid. Local helpers resolve resources and create the icons,
 * swipe items, menu items and usage text that the main body then assembles. Commands bind to the
 * enclosing CollectionView's binding context, and the row's own item is passed as the command
 * parameter. The same three actions (edit, edit amount, delete) are offered both as swipe items
 * and as a context menu on the Grid.
 */
using System.Collections.Generic;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class CollectionViewItemTemplates : ResourceDictionary
    {
        private sealed partial class WorkstepUsageCalculationRowTemplate
        {
            /// <summary>
            /// Each call builds a new, independent tree and returns its root SwipeView as an
            /// object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Looks the key up first in the template's root, when that root is a
                // ResourceDictionary, and then in the current application's resources. A missing
                // key, or a null Application.Current, ends in a KeyNotFoundException.
                object Resource(string key)
                {
                    if (root is ResourceDictionary templates && templates.TryGetValue(key, out var value))
                        return value;
                    var application = Application.Current;
                    if (application != null && application.Resources.TryGetValue(key, out value))
                        return value;
                    throw new KeyNotFoundException($"StaticResource not found for key {key}");
                }

                // Walks up to the nearest CollectionView ancestor and binds to a property of its
                // BindingContext, so the commands come from the list's context, not from the row
                // item.
                Binding CommandBinding(string command) =>
                    new Binding($"BindingContext.{command}", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));

                // The font family and size come from resources, and the colour is left to the
                // caller. The size resource is unboxed to double, so it must be stored as a double
                // or the cast throws.
                FontImageSource CreateIcon(string glyph)
                {
                    var icon = new FontImageSource();
                    icon.SetValue(FontImageSource.FontFamilyProperty, Resource("MaterialDesignIcons"));
                    icon.SetValue(FontImageSource.GlyphProperty, glyph);
                    icon.SetValue(FontImageSource.SizeProperty, (double)Resource("DefaultIconSize"));
                    return icon;
                }

                // Swipe icons are drawn white on the background named by colorKey. The "." binding
                // passes the row's data item to the command.
                SwipeItem CreateSwipeItem(string text, string command, string colorKey, string glyph)
                {
                    var icon = CreateIcon(glyph);
                    icon.SetValue(FontImageSource.ColorProperty, Resource("White"));
                    var item = new SwipeItem { Text = text };
                    item.SetBinding(MenuItem.CommandProperty, CommandBinding(command));
                    item.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                    item.SetValue(SwipeItem.BackgroundColorProperty, Resource(colorKey));
                    item.IconImageSource = icon;
                    return item;
                }

                // Menu icons take PrimaryColor as a dynamic resource, so they follow runtime theme
                // changes, unlike the static White used on swipe icons.
                MenuFlyoutItem CreateMenuItem(string text, string command, string glyph)
                {
                    var icon = CreateIcon(glyph);
                    ((IDynamicResourceHandler)icon).SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
                    var item = new MenuFlyoutItem { Text = text };
                    item.SetBinding(MenuItem.CommandProperty, CommandBinding(command));
                    item.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                    item.IconImageSource = icon;
                    return item;
                }

                // Produces caption, ": ", the bound value, a space and the unit. With
                // UsageParameter.Value 3 this reads, for example, "Quantity: 3 Pieces". Each call
                // returns its own FormattedString, so the two style setters never share spans.
                FormattedString CreateUsageText(string caption, string unit)
                {
                    var valueSpan = new Span();
                    valueSpan.SetBinding(Span.TextProperty, new Binding("UsageParameter.Value"));
                    var text = new FormattedString();
                    text.Spans.Add(new Span { Text = caption });
                    text.Spans.Add(new Span { Text = ": " });
                    text.Spans.Add(valueSpan);
                    text.Spans.Add(new Span { Text = " " });
                    text.Spans.Add(new Span { Text = unit });
                    return text;
                }

                // The name scope lets the Grid below be found by the name "Grid" within this row.
                var swipeView = new SwipeView();
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(swipeView, nameScope);

                // Delete is revealed from the left side. Edit and edit amount are revealed from
                // the right, in the order they are added.
                swipeView.LeftItems.Add(CreateSwipeItem(Strings.Delete, "DeleteItemFromCalculationCommand", "Red", MaterialIcons.DeleteOutline));
                swipeView.RightItems.Add(CreateSwipeItem(Strings.Edit, "EditItemCommand", "Green", MaterialIcons.PencilOutline));
                swipeView.RightItems.Add(CreateSwipeItem(Strings.EditAmount, "EditQuantityItemCommand", "Orange", MaterialIcons.Numeric));

                // The star column 0 holds the workstep name and calculation type. Auto columns 1
                // to 3 size to the total, the usage and the type/price pair.
                var grid = new Grid
                {
                    Padding = new Thickness(16d, 12d),
                    ColumnSpacing = 16d,
                    RowSpacing = 2d,
                    ColumnDefinitions =
                    {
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
                nameScope.RegisterName("Grid", grid);
                // StyleId falls back to the registered name only when nothing has set it already.
                if (grid.StyleId == null)
                    grid.StyleId = "Grid";

                // The context menu repeats the swipe actions with the same command names but lists
                // them as Edit, Edit amount, Delete.
                var contextMenu = new MenuFlyout();
                contextMenu.Add(CreateMenuItem(Strings.Edit, "EditItemCommand", MaterialIcons.PencilOutline));
                contextMenu.Add(CreateMenuItem(Strings.EditAmount, "EditQuantityItemCommand", MaterialIcons.Numeric));
                contextMenu.Add(CreateMenuItem(Strings.Delete, "DeleteItemFromCalculationCommand", MaterialIcons.DeleteOutline));
                FlyoutBase.SetContextFlyout(grid, contextMenu);

                // With no row or column set, the name sits at row 0, column 0.
                var nameLabel = new Label();
                nameLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Default"));
                nameLabel.SetBinding(Label.TextProperty, new Binding("Workstep.Name"));
                grid.Children.Add(nameLabel);

                var calculationTypeLabel = new Label();
                // The calculation type goes under the name, in row 1 of column 0.
                Grid.SetRow(calculationTypeLabel, 1);
                calculationTypeLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Small"));
                calculationTypeLabel.SetBinding(Label.TextProperty, new Binding("Workstep.CalculationType"));
                grid.Children.Add(calculationTypeLabel);

                var totalLabel = new Label
                {
                    Margin = new Thickness(2d, 4d),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The total spans both rows in column 1 and is centred vertically.
                Grid.SetColumn(totalLabel, 1);
                Grid.SetRowSpan(totalLabel, 2);
                totalLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Default"));
                var totalCostsSpan = new Span();
                // "C2" formats as currency with exactly two decimals in the current culture, so
                // 12.5 shows as that culture's form of 12.50.
                totalCostsSpan.SetBinding(Span.TextProperty, new Binding("TotalCosts", stringFormat: "{0:C2}"));
                var totalText = new FormattedString();
                totalText.Spans.Add(new Span { Text = Strings.Total });
                totalText.Spans.Add(new Span { Text = ": " });
                totalText.Spans.Add(totalCostsSpan);
                totalLabel.FormattedText = totalText;
                grid.Children.Add(totalLabel);

                var usageLabel = new Label
                {
                    Margin = new Thickness(2d, 4d),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetColumn(usageLabel, 2);
                Grid.SetRowSpan(usageLabel, 2);
                // A separate style based on the default label style lets a trigger replace the
                // formatted text while keeping the base look.
                var usageStyle = new Style(typeof(Label))
                {
                    BasedOn = (Style)Resource("Style.Core.Label.Default"),
                };
                // When UsageParameter.ParameterType matches "Duration", the trigger's setter
                // overrides the style's default setter below. In that case the label shows the
                // duration caption and hour unit instead of quantity and pieces.
                var durationTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("UsageParameter.ParameterType"),
                    Value = "Duration",
                };
                durationTrigger.Setters.Add(new Setter
                {
                    Property = Label.FormattedTextProperty,
                    Value = CreateUsageText(Strings.Duration, Strings.HourHours),
                });
                usageStyle.Triggers.Add(durationTrigger);
                // This is the fallback for every other parameter type: a quantity caption with a
                // piece unit.
                usageStyle.Setters.Add(new Setter
                {
                    Property = Label.FormattedTextProperty,
                    Value = CreateUsageText(Strings.Quantity, Strings.PiecePieces),
                });
                usageLabel.Style = usageStyle;
                grid.Children.Add(usageLabel);

                var typeLabel = new Label();
                // The workstep type is placed in column 3, row 0, above the price.
                Grid.SetColumn(typeLabel, 3);
                typeLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Small"));
                typeLabel.SetBinding(Label.TextProperty, new Binding("Workstep.Type"));
                grid.Children.Add(typeLabel);

                var priceLabel = new Label();
                Grid.SetRow(priceLabel, 1);
                Grid.SetColumn(priceLabel, 3);
                // The explicit Green text colour is set after the style, and a locally set value
                // takes precedence over the style's colour.
                priceLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Primary"));
                priceLabel.SetValue(Label.TextColorProperty, Resource("Green"));
                // "{0:C}" uses the culture's default currency decimals, unlike the fixed two
                // decimals of the total.
                priceLabel.SetBinding(Label.TextProperty, new Binding("Workstep.Price", stringFormat: "{0:C}"));
                grid.Children.Add(priceLabel);

                // The Grid becomes the swipeable content, and the SwipeView is what the list shows
                // for each item.
                swipeView.Content = grid;
                return swipeView;
            }
        }
    }
}
