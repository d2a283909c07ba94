/*
 * Builds the visual tree for one printer row in a CollectionView, in code. The row is a SwipeView
 * around a two-column grid that shows the name, the price, and a bordered type-and-manufacturer
 * badge. LoadDataTemplate creates the elements, and the helper methods supply command bindings,
 * font icons and resource lookups. Edit and delete appear both as swipe items and as a context
 * flyout. Both routes bind to the same commands on the CollectionView's context and pass the row's
 * item as the parameter.
 */
using System.Collections.Generic;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class CollectionViewItemTemplates : ResourceDictionary
    {
        private sealed partial class PrinterRowTemplate
        {
            /// <summary>
            /// Each call builds a new tree, so no element is shared between rows. A
            /// KeyNotFoundException escapes if any resource key used below cannot be found.
            /// </summary>
            internal object LoadDataTemplate()
            {
                SwipeView swipeView = new();
                Grid grid = new();

                // The name scope on the root lets the grid be looked up as "Grid". StyleId is set
                // only while it is still null, so an existing value is kept.
                NameScope nameScope = new();
                NameScope.SetNameScope(swipeView, nameScope);
                ((INameScope)nameScope).RegisterName("Grid", grid);
                if (grid.StyleId == null)
                    grid.StyleId = "Grid";

                // Swipe to the right: delete
                SwipeItem deleteSwipeItem = new() { Text = Strings.Delete };
                // The row's binding context is the item itself, so the command is taken from the
                // enclosing CollectionView's context, while "." passes the item as the parameter.
                deleteSwipeItem.SetBinding(MenuItem.CommandProperty, CreateCommandBinding("BindingContext.DeleteItemCommand"));
                deleteSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                // The colour is read once here and does not follow later replacement of the
                // resource.
                deleteSwipeItem.SetValue(SwipeItem.BackgroundColorProperty, FindStaticResource("Red"));
                deleteSwipeItem.IconImageSource = CreateIcon(MaterialIcons.DeleteOutline, "White");
                swipeView.LeftItems.Add(deleteSwipeItem);

                // Swipe to the left: edit
                SwipeItem editSwipeItem = new() { Text = Strings.Edit };
                editSwipeItem.SetBinding(MenuItem.CommandProperty, CreateCommandBinding("BindingContext.EditItemCommand"));
                editSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                editSwipeItem.SetValue(SwipeItem.BackgroundColorProperty, FindStaticResource("Green"));
                editSwipeItem.IconImageSource = CreateIcon(MaterialIcons.PencilOutline, "White");
                swipeView.RightItems.Add(editSwipeItem);

                // Column 0 takes the remaining width for the name and price, and column 1 sizes to
                // the badge. Row 0 sizes to the name, and row 1 takes the rest.
                grid.Padding = new Thickness(16d, 12d);
                grid.ColumnSpacing = 16d;
                grid.RowSpacing = 2d;
                grid.ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto));
                grid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star));

                // Context menu
                MenuFlyout menuFlyout = new();

                MenuFlyoutItem editMenuItem = new() { Text = Strings.Edit };
                editMenuItem.SetBinding(MenuItem.CommandProperty, CreateCommandBinding("BindingContext.EditItemCommand"));
                editMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                // Unlike the swipe icons, these icons use a dynamic resource, so their colour
                // follows later changes to PrimaryColor.
                editMenuItem.IconImageSource = CreateDynamicColorIcon(MaterialIcons.PencilOutline, "PrimaryColor");
                menuFlyout.Add(editMenuItem);

                MenuFlyoutItem deleteMenuItem = new() { Text = Strings.Delete };
                deleteMenuItem.SetBinding(MenuItem.CommandProperty, CreateCommandBinding("BindingContext.DeleteItemCommand"));
                deleteMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                deleteMenuItem.IconImageSource = CreateDynamicColorIcon(MaterialIcons.DeleteOutline, "PrimaryColor");
                menuFlyout.Add(deleteMenuItem);

                // The flyout is attached to the grid, not to the SwipeView.
                FlyoutBase.SetContextFlyout(grid, menuFlyout);

                // Name
                Label nameLabel = new() { Margin = new Thickness(16d, 2d) };
                // With no row or column set, the label stays in row 0, column 0.
                nameLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("Style.Core.Label.Medium"));
                nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(Printer3d.Name)));
                nameLabel.VerticalTextAlignment = TextAlignment.Center;
                nameLabel.LineBreakMode = LineBreakMode.WordWrap;
                grid.Children.Add(nameLabel);

                // Price
                Label priceLabel = new() { Margin = new Thickness(16d, 2d) };
                Grid.SetRow(priceLabel, 1);
                priceLabel.SetValue(Label.TextColorProperty, FindStaticResource("Green"));
                priceLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("Style.Core.Label.Primary"));
                // "{0:C}" formats the price as currency in the current culture, e.g. 1299.5 shows
                // as $1,299.50 under en-US.
                priceLabel.SetBinding(Label.TextProperty, new Binding(nameof(Printer3d.Price), stringFormat: "{0:C}"));
                grid.Children.Add(priceLabel);

                // Type and manufacturer
                Border border = new() { Margin = new Thickness(4d) };
                Grid.SetColumn(border, 1);
                // Spanning both rows keeps the badge beside the name and the price together.
                Grid.SetRowSpan(border, 2);
                border.SetValue(VisualElement.StyleProperty, FindStaticResource("Style.Core.Border.Expander"));

                Label typeLabel = new()
                {
                    Margin = new Thickness(4d, 6d),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                };
                typeLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("Style.Core.Label.Default"));

                // Three spans render as "Type, Manufacturer name". For example, type FDM and a
                // manufacturer named Maker give "FDM, Maker"; the comma span is literal and is
                // shown even when a bound span is empty.
                FormattedString formattedString = new();
                Span typeSpan = new();
                typeSpan.SetBinding(Span.TextProperty, new Binding(nameof(Printer3d.Type)));
                formattedString.Spans.Add(typeSpan);
                formattedString.Spans.Add(new Span { Text = ", " });
                Span manufacturerSpan = new();
                manufacturerSpan.SetBinding(Span.TextProperty, new Binding("Manufacturer.Name"));
                formattedString.Spans.Add(manufacturerSpan);
                typeLabel.FormattedText = formattedString;

                border.Content = typeLabel;
                grid.Children.Add(border);

                swipeView.Content = grid;
                return swipeView;
            }

            static Binding CreateCommandBinding(string path)
            {
                // FindAncestor walks up the visual tree to the nearest CollectionView, so these
                // bindings resolve only once the row sits inside one.
                return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));
            }

            FontImageSource CreateIcon(string glyph, string colorKey)
            {
                FontImageSource icon = new();
                icon.SetValue(FontImageSource.FontFamilyProperty, FindStaticResource("MaterialDesignIcons"));
                icon.Glyph = glyph;
                icon.SetValue(FontImageSource.ColorProperty, FindStaticResource(colorKey));
                // The resource is cast straight to double, so a value stored under another type
                // throws InvalidCastException.
                icon.Size = (double)FindStaticResource("DefaultIconSize");
                return icon;
            }

            FontImageSource CreateDynamicColorIcon(string glyph, string colorKey)
            {
                FontImageSource icon = new();
                icon.SetValue(FontImageSource.FontFamilyProperty, FindStaticResource("MaterialDesignIcons"));
                icon.Glyph = glyph;
                icon.SetDynamicResource(FontImageSource.ColorProperty, colorKey);
                icon.Size = (double)FindStaticResource("DefaultIconSize");
                return icon;
            }

            object FindStaticResource(string key)
            {
                // Looks in root first when it is a ResourceDictionary, then in the application
                // resources; the first match wins, so root hides an application key of the same
                // name.
                if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object value))
                    return value;
                if (Application.Current?.Resources is ResourceDictionary appResources && appResources.TryGetValue(key, out value))
                    return value;
                // Reached when neither dictionary has the key, or when there is no current
                // application.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
