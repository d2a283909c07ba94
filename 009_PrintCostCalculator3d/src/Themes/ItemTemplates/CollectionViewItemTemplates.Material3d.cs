/*
 * Builds in code a list item view for a material record. The root is a SwipeView whose content is
 * a grid showing the name, family and manufacturer, a colour swatch, the unit price and the
 * package size, each bound to a property of the item's binding context. Swipe items and a context
 * menu send edit and delete to commands on the enclosing CollectionView's binding context, and
 * pass the item itself as the parameter. Every style, colour, converter, font and size is fetched
 * through FindResource, which checks the dictionary given to the constructor and then the
 * application's resources.
 */
using System;
using System.Collections.Generic;
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    [XamlFilePath("Themes\\ItemTemplates\\CollectionViewItemTemplates.xaml")]
    public partial class CollectionViewItemTemplates
        : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        /// <summary>
        /// Holds the resource dictionary used for lookups and builds one item view per call to
        /// LoadDataTemplate.
        /// </summary>
        private sealed class MaterialItemTemplate
        {
            /// <summary>
            /// May be null; FindResource then skips it and looks only in the application's
            /// resources.
            /// </summary>
            private readonly ResourceDictionary resources;

            public MaterialItemTemplate(ResourceDictionary resources)
            {
                this.resources = resources;
            }

            /// <summary>
            /// Creates new controls on every call, so each item gets its own tree; the result is
            /// the SwipeView root, with the grid set as its content at the end.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var swipeView = new SwipeView();
                var nameScope = new NameScope();
                // The name scope is attached to the root, so the "Grid" name registered below
                // belongs to this item's own scope.
                NameScope.SetNameScope(swipeView, nameScope);

                // Swipe to the right: delete
                var deleteSwipeItem = new SwipeItem { Text = Strings.Delete };
                // The source of this binding is the CollectionView itself, so the path goes
                // through its BindingContext to reach the list-level command; the "." parameter
                // binding hands over the item this view displays.
                deleteSwipeItem.SetBinding(MenuItem.CommandProperty, CreateListCommandBinding("BindingContext.DeleteItemCommand"));
                deleteSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                // If "Red" is in neither dictionary, FindResource throws and the whole item fails
                // to build.
                deleteSwipeItem.SetValue(SwipeItem.BackgroundColorProperty, FindResource("Red"));
                deleteSwipeItem.IconImageSource = CreateSwipeIcon(MaterialIcons.DeleteOutline);
                swipeView.LeftItems.Add(deleteSwipeItem);

                // Swipe to the left: edit
                var editSwipeItem = new SwipeItem { Text = Strings.Edit };
                editSwipeItem.SetBinding(MenuItem.CommandProperty, CreateListCommandBinding("BindingContext.EditItemCommand"));
                editSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                editSwipeItem.SetValue(SwipeItem.BackgroundColorProperty, FindResource("Green"));
                editSwipeItem.IconImageSource = CreateSwipeIcon(MaterialIcons.PencilOutline);
                swipeView.RightItems.Add(editSwipeItem);

                // Columns: the first holds the name and family, the second the swatch, the third
                // the price and package. With 250 units left after the auto column and spacing,
                // the star columns split 1 : 0.25, giving 200 and 50. Row 0 sizes to its content
                // and row 1 takes the rest.
                var grid = new Grid
                {
                    Padding = new Thickness(16, 12),
                    ColumnSpacing = 16,
                    RowSpacing = 2,
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(new GridLength(0.25, GridUnitType.Star)),
                        new ColumnDefinition(GridLength.Auto)),
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Star)),
                };
                // Set together with the name registration below, so the grid carries the same
                // "Grid" identifier both ways.
                grid.StyleId = "Grid";
                ((INameScope)nameScope).RegisterName("Grid", grid);

                // Context menu
                var menuFlyout = new MenuFlyout();

                var editMenuItem = new MenuFlyoutItem { Text = Strings.Edit };
                editMenuItem.SetBinding(MenuItem.CommandProperty, CreateListCommandBinding("BindingContext.EditItemCommand"));
                editMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                editMenuItem.IconImageSource = CreateMenuIcon(MaterialIcons.PencilOutline);
                menuFlyout.Add(editMenuItem);

                var deleteMenuItem = new MenuFlyoutItem { Text = Strings.Delete };
                deleteMenuItem.SetBinding(MenuItem.CommandProperty, CreateListCommandBinding("BindingContext.DeleteItemCommand"));
                deleteMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                deleteMenuItem.IconImageSource = CreateMenuIcon(MaterialIcons.DeleteOutline);
                menuFlyout.Add(deleteMenuItem);

                // The flyout is attached to the grid rather than the SwipeView and offers the same
                // two commands, with the same parameter, as the swipe items.
                FlyoutBase.SetContextFlyout(grid, menuFlyout);

                // Name
                var nameLabel = new Label
                {
                    Margin = new Thickness(16, 2),
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                };
                // No row or column is set, so the name sits in row 0, column 0.
                nameLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Medium"));
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                grid.Children.Add(nameLabel);

                // Family and manufacturer
                var familyLabel = new Label
                {
                    Margin = new Thickness(16, 2),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                };
                Grid.SetRow(familyLabel, 1);
                familyLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
                // Built from three spans. A family "PLA" and a manufacturer name "X" give "PLA,
                // X". The ", " separator is a fixed span, so it shows even when either bound value
                // is empty.
                var familyText = new FormattedString();
                var familySpan = new Span();
                familySpan.SetBinding(Span.TextProperty, new Binding("MaterialFamily"));
                familyText.Spans.Add(familySpan);
                familyText.Spans.Add(new Span { Text = ", " });
                var manufacturerSpan = new Span();
                manufacturerSpan.SetBinding(Span.TextProperty, new Binding("Manufacturer.Name"));
                familyText.Spans.Add(manufacturerSpan);
                familyLabel.FormattedText = familyText;
                grid.Children.Add(familyLabel);

                // Colour swatch
                var colorBorder = new Border
                {
                    Margin = new Thickness(4),
                };
                Grid.SetColumn(colorBorder, 1);
                // Placed in column 1 and spanning both rows, so the swatch runs the full height of
                // the item.
                Grid.SetRowSpan(colorBorder, 2);
                colorBorder.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Border.Expander"));
                // Turns the ColorCode string into the border's background through
                // StringToColorConverter. The binding is one-way, so the swatch never writes back
                // to the item.
                colorBorder.SetBinding(VisualElement.BackgroundProperty, new Binding(
                    "ColorCode",
                    mode: BindingMode.OneWay,
                    converter: (IValueConverter)FindResource("StringToColorConverter")));

                var colorCodeLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                };
                colorCodeLabel.SetBinding(Label.TextProperty, new Binding("ColorCode"));
                colorCodeLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
                // Finds the nearest Border ancestor, which is colorBorder, and turns its
                // Background into the label's text colour through BrushToBlackWhiteConverter. The
                // code text therefore changes whenever the swatch colour changes.
                colorCodeLabel.SetBinding(Label.TextColorProperty, new Binding(
                    "Background",
                    converter: (IValueConverter)FindResource("BrushToBlackWhiteConverter"),
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Border), 1)));
                colorBorder.Content = colorCodeLabel;
                grid.Children.Add(colorBorder);

                // Unit price
                var priceLabel = new Label
                {
                    Margin = new Thickness(2),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                };
                Grid.SetColumn(priceLabel, 2);
                priceLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
                // "{0:C}" formats the price as currency for the current culture; under en-US,
                // 24.99 shows as "$24.99".
                priceLabel.SetBinding(Label.TextProperty, new Binding("UnitPrice", stringFormat: "{0:C}"));
                // A fixed value, unlike the menu icon colour, so a later change to "Green" does
                // not reach labels that are already built.
                priceLabel.SetValue(Label.TextColorProperty, FindResource("Green"));
                grid.Children.Add(priceLabel);

                // Package size and unit
                var packageLabel = new Label
                {
                    Margin = new Thickness(2),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                };
                Grid.SetColumn(packageLabel, 2);
                Grid.SetRow(packageLabel, 1);
                packageLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
                var packageText = new FormattedString();
                var packageSizeSpan = new Span();
                // Joined with a single-space span; a PackageSize of 1 and a Unit of "kg" show as
                // "1 kg".
                packageSizeSpan.SetBinding(Span.TextProperty, new Binding("PackageSize"));
                packageText.Spans.Add(packageSizeSpan);
                packageText.Spans.Add(new Span { Text = " " });
                var unitSpan = new Span();
                unitSpan.SetBinding(Span.TextProperty, new Binding("Unit"));
                packageText.Spans.Add(unitSpan);
                packageLabel.FormattedText = packageText;
                grid.Children.Add(packageLabel);

                swipeView.Content = grid;
                return swipeView;
            }

            /// <summary>
            /// With no ancestor level given, this resolves to the nearest CollectionView above the
            /// item; both the swipe items and the menu items use it.
            /// </summary>
            private static Binding CreateListCommandBinding(string path)
            {
                return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));
            }

            /// <summary>
            /// Swipe icons use the fixed "White" colour so they stay visible on the red and green
            /// swipe backgrounds.
            /// </summary>
            private FontImageSource CreateSwipeIcon(string glyph)
            {
                var icon = new FontImageSource();
                icon.SetValue(FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
                icon.Glyph = glyph;
                icon.SetValue(FontImageSource.ColorProperty, FindResource("White"));
                // An unboxing cast; if "DefaultIconSize" is not stored as a double, this throws
                // InvalidCastException.
                icon.Size = (double)FindResource("DefaultIconSize");
                return icon;
            }

            private FontImageSource CreateMenuIcon(string glyph)
            {
                var icon = new FontImageSource();
                icon.SetValue(FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
                icon.Glyph = glyph;
                ((IDynamicResourceHandler)icon).SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
                icon.Size = (double)FindResource("DefaultIconSize");
                return icon;
            }

            /// <summary>
            /// Looks in the dictionary given to the constructor first, so its entries take
            /// precedence over application entries with the same key.
            /// </summary>
            private object FindResource(string key)
            {
                if (resources != null && resources.TryGetValue(key, out object value))
                    return value;
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                // Because a missing key throws instead of returning null, every resource key used
                // above must exist in one of the two dictionaries.
                throw new KeyNotFoundException($"Resource \"{key}\" not found.");
            }
        }
    }
}
