/*
 * Builds one row of a CollectionView in code: a SwipeView that wraps a Grid showing the item's
 * Name, SKU and a bordered price label. Edit and delete are offered twice, once as swipe items and
 * once as a context menu, and all four commands are bound the same way. LoadDataTemplate builds
 * the whole tree. CreateCommandBinding makes each action call a command on the enclosing
 * CollectionView's binding context, and each action passes the row's own item as its parameter.
 * FindResource resolves every static resource key at build time, so each key it is given must
 * exist before any row is created.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class CollectionViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        private sealed partial class Item3dRowTemplate
        {
            /// <summary>
            /// Builds a new, independent tree on each call and returns the SwipeView as its root.
            /// Nothing is cached, so every row that is created gets its own controls. The row's
            /// BindingContext flows from the SwipeView down to the labels, spans and menu items.
            /// </summary>
            internal object LoadDataTemplate()
            {
                global::Microsoft.Maui.Controls.SwipeView swipeView = new global::Microsoft.Maui.Controls.SwipeView();
                global::Microsoft.Maui.Controls.Grid grid = new global::Microsoft.Maui.Controls.Grid();

                // The name scope is attached to this row's SwipeView, so a lookup of "Grid" made
                // inside the row finds this row's grid and not the grid of another row.
                global::Microsoft.Maui.Controls.Internals.NameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
                global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(swipeView, nameScope);
                ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("Grid", grid);
                // A freshly created Grid has no StyleId, so it receives the same name that was
                // registered in the scope just above.
                if (grid.StyleId == null)
                    grid.StyleId = "Grid";

                // Left swipe item: delete
                global::Microsoft.Maui.Controls.SwipeItem deleteSwipeItem = new global::Microsoft.Maui.Controls.SwipeItem();
                // The localized text is read once, when the template is built. It is assigned as a
                // plain value, not bound, so later changes to the string do not reach rows that
                // already exist.
                deleteSwipeItem.SetValue(global::Microsoft.Maui.Controls.MenuItem.TextProperty, global::PrintCostCalculator3d.Resources.Localization.Strings.Delete);
                // The row's own BindingContext is the item, not the view model. The command is
                // therefore read from the BindingContext of the nearest CollectionView ancestor.
                deleteSwipeItem.SetBinding(global::Microsoft.Maui.Controls.MenuItem.CommandProperty, CreateCommandBinding("BindingContext.DeleteItemCommand"));
                // The path "." passes the whole item to the command, so a single shared command
                // can tell which row it should act on.
                deleteSwipeItem.SetBinding(global::Microsoft.Maui.Controls.MenuItem.CommandParameterProperty, new global::Microsoft.Maui.Controls.Binding("."));
                deleteSwipeItem.SetValue(global::Microsoft.Maui.Controls.SwipeItem.BackgroundColorProperty, FindResource("Red"));
                global::Microsoft.Maui.Controls.FontImageSource deleteSwipeIcon = new global::Microsoft.Maui.Controls.FontImageSource();
                deleteSwipeIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
                deleteSwipeIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.GlyphProperty, global::TelmeNia.Shared.FontIcons.MaterialIcons.DeleteOutline);
                deleteSwipeIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.ColorProperty, FindResource("White"));
                // The cast requires the DefaultIconSize resource to be a boxed double. An int or
                // string value would throw InvalidCastException here and abort the whole row.
                deleteSwipeIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.SizeProperty, (double)FindResource("DefaultIconSize"));
                deleteSwipeItem.SetValue(global::Microsoft.Maui.Controls.MenuItem.IconImageSourceProperty, deleteSwipeIcon);
                // LeftItems are revealed when the user swipes from left to right.
                swipeView.LeftItems.Add(deleteSwipeItem);

                // Right swipe item: edit
                global::Microsoft.Maui.Controls.SwipeItem editSwipeItem = new global::Microsoft.Maui.Controls.SwipeItem();
                editSwipeItem.SetValue(global::Microsoft.Maui.Controls.MenuItem.TextProperty, global::PrintCostCalculator3d.Resources.Localization.Strings.Edit);
                editSwipeItem.SetBinding(global::Microsoft.Maui.Controls.MenuItem.CommandProperty, CreateCommandBinding("BindingContext.EditItemCommand"));
                editSwipeItem.SetBinding(global::Microsoft.Maui.Controls.MenuItem.CommandParameterProperty, new global::Microsoft.Maui.Controls.Binding("."));
                editSwipeItem.SetValue(global::Microsoft.Maui.Controls.SwipeItem.BackgroundColorProperty, FindResource("Green"));
                global::Microsoft.Maui.Controls.FontImageSource editSwipeIcon = new global::Microsoft.Maui.Controls.FontImageSource();
                editSwipeIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
                editSwipeIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.GlyphProperty, global::TelmeNia.Shared.FontIcons.MaterialIcons.PencilOutline);
                editSwipeIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.ColorProperty, FindResource("White"));
                editSwipeIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.SizeProperty, (double)FindResource("DefaultIconSize"));
                editSwipeItem.SetValue(global::Microsoft.Maui.Controls.MenuItem.IconImageSourceProperty, editSwipeIcon);
                // RightItems are revealed when the user swipes from right to left.
                swipeView.RightItems.Add(editSwipeItem);

                // Grid layout
                grid.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(16d, 12d));
                grid.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnSpacingProperty, 16d);
                grid.SetValue(global::Microsoft.Maui.Controls.Grid.RowSpacingProperty, 2d);
                // Column 0 takes all the leftover width for the name and SKU labels. Column 1 is
                // sized by its content, the price border.
                grid.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection(new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Star), new global::Microsoft.Maui.Controls.ColumnDefinition(global::Microsoft.Maui.GridLength.Auto)));
                // Rows split the height 2:1. With 60 units left after spacing, row 0 gets 40 and
                // row 1 gets 20.
                grid.SetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty, new global::Microsoft.Maui.Controls.RowDefinitionCollection(new global::Microsoft.Maui.Controls.RowDefinition(new global::Microsoft.Maui.GridLength(2d, global::Microsoft.Maui.GridUnitType.Star)), new global::Microsoft.Maui.Controls.RowDefinition(global::Microsoft.Maui.GridLength.Star)));

                // Context menu: edit and delete
                global::Microsoft.Maui.Controls.MenuFlyout flyout = new global::Microsoft.Maui.Controls.MenuFlyout();

                global::Microsoft.Maui.Controls.MenuFlyoutItem editMenuItem = new global::Microsoft.Maui.Controls.MenuFlyoutItem();
                editMenuItem.SetValue(global::Microsoft.Maui.Controls.MenuItem.TextProperty, global::PrintCostCalculator3d.Resources.Localization.Strings.Edit);
                editMenuItem.SetBinding(global::Microsoft.Maui.Controls.MenuItem.CommandProperty, CreateCommandBinding("BindingContext.EditItemCommand"));
                editMenuItem.SetBinding(global::Microsoft.Maui.Controls.MenuItem.CommandParameterProperty, new global::Microsoft.Maui.Controls.Binding("."));
                global::Microsoft.Maui.Controls.FontImageSource editMenuIcon = new global::Microsoft.Maui.Controls.FontImageSource();
                editMenuIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
                editMenuIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.GlyphProperty, global::TelmeNia.Shared.FontIcons.MaterialIcons.PencilOutline);
                // The colour is set as a dynamic resource, so these menu icons follow later
                // changes to PrimaryColor. The swipe icons instead keep the White value they were
                // given at build time.
                editMenuIcon.SetDynamicResource(global::Microsoft.Maui.Controls.FontImageSource.ColorProperty, "PrimaryColor");
                editMenuIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.SizeProperty, (double)FindResource("DefaultIconSize"));
                editMenuItem.SetValue(global::Microsoft.Maui.Controls.MenuItem.IconImageSourceProperty, editMenuIcon);
                flyout.Add(editMenuItem);

                global::Microsoft.Maui.Controls.MenuFlyoutItem deleteMenuItem = new global::Microsoft.Maui.Controls.MenuFlyoutItem();
                deleteMenuItem.SetValue(global::Microsoft.Maui.Controls.MenuItem.TextProperty, global::PrintCostCalculator3d.Resources.Localization.Strings.Delete);
                deleteMenuItem.SetBinding(global::Microsoft.Maui.Controls.MenuItem.CommandProperty, CreateCommandBinding("BindingContext.DeleteItemCommand"));
                deleteMenuItem.SetBinding(global::Microsoft.Maui.Controls.MenuItem.CommandParameterProperty, new global::Microsoft.Maui.Controls.Binding("."));
                global::Microsoft.Maui.Controls.FontImageSource deleteMenuIcon = new global::Microsoft.Maui.Controls.FontImageSource();
                deleteMenuIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.FontFamilyProperty, FindResource("MaterialDesignIcons"));
                deleteMenuIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.GlyphProperty, global::TelmeNia.Shared.FontIcons.MaterialIcons.DeleteOutline);
                deleteMenuIcon.SetDynamicResource(global::Microsoft.Maui.Controls.FontImageSource.ColorProperty, "PrimaryColor");
                deleteMenuIcon.SetValue(global::Microsoft.Maui.Controls.FontImageSource.SizeProperty, (double)FindResource("DefaultIconSize"));
                deleteMenuItem.SetValue(global::Microsoft.Maui.Controls.MenuItem.IconImageSourceProperty, deleteMenuIcon);
                flyout.Add(deleteMenuItem);

                // The flyout is attached to the grid rather than the SwipeView. It appears on
                // platforms that support context flyouts.
                grid.SetValue(global::Microsoft.Maui.Controls.FlyoutBase.ContextFlyoutProperty, flyout);

                // Name
                global::Microsoft.Maui.Controls.Label nameLabel = new global::Microsoft.Maui.Controls.Label();
                // No Row or Column is set, so the label takes the defaults of row 0 and column 0,
                // the larger star row.
                nameLabel.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(16d, 2d));
                nameLabel.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindResource("Style.Core.Label.Medium"));
                nameLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Name"));
                nameLabel.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
                grid.Children.Add(nameLabel);

                // SKU
                global::Microsoft.Maui.Controls.Label skuLabel = new global::Microsoft.Maui.Controls.Label();
                // Row 1 places the SKU under the name in the same column 0.
                skuLabel.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
                skuLabel.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(16d, 2d));
                skuLabel.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
                skuLabel.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Start);
                skuLabel.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
                skuLabel.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("SKU"));
                grid.Children.Add(skuLabel);

                // Package price per package size
                global::Microsoft.Maui.Controls.Border border = new global::Microsoft.Maui.Controls.Border();
                border.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(4d));
                // Column 1 combined with RowSpan 2 keeps the price box beside both labels and
                // centred across the full row height.
                border.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
                border.SetValue(global::Microsoft.Maui.Controls.Grid.RowSpanProperty, 2);
                border.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindResource("Style.Core.Border.Expander"));
                // This minimum keeps the auto-sized column at least 158 units wide, which is 150
                // plus 4 of margin on each side.
                border.SetValue(global::Microsoft.Maui.Controls.VisualElement.MinimumWidthRequestProperty, 150d);

                global::Microsoft.Maui.Controls.Label priceLabel = new global::Microsoft.Maui.Controls.Label();
                priceLabel.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(4d, 8d));
                priceLabel.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
                priceLabel.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
                priceLabel.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));

                // The spans are concatenated in the order they are added: price, " / ", size, a
                // space, then the localized unit.
                global::Microsoft.Maui.Controls.FormattedString formattedString = new global::Microsoft.Maui.Controls.FormattedString();

                global::Microsoft.Maui.Controls.Span priceSpan = new global::Microsoft.Maui.Controls.Span();
                // The C format renders PackagePrice as currency in the current culture. For
                // example, 19.5 under en-US becomes "$19.50", and a PackageSize of 10 then gives
                // "$19.50 / 10 " followed by the unit text.
                priceSpan.SetBinding(global::Microsoft.Maui.Controls.Span.TextProperty, new global::Microsoft.Maui.Controls.Binding("PackagePrice", stringFormat: "{0:C}"));
                priceSpan.SetValue(global::Microsoft.Maui.Controls.Span.TextColorProperty, FindResource("Green"));
                formattedString.Spans.Add(priceSpan);

                global::Microsoft.Maui.Controls.Span separatorSpan = new global::Microsoft.Maui.Controls.Span();
                separatorSpan.SetValue(global::Microsoft.Maui.Controls.Span.TextProperty, " / ");
                formattedString.Spans.Add(separatorSpan);

                global::Microsoft.Maui.Controls.Span sizeSpan = new global::Microsoft.Maui.Controls.Span();
                // No format string is used, so PackageSize is shown in its default string form.
                sizeSpan.SetBinding(global::Microsoft.Maui.Controls.Span.TextProperty, new global::Microsoft.Maui.Controls.Binding("PackageSize"));
                formattedString.Spans.Add(sizeSpan);

                global::Microsoft.Maui.Controls.Span spaceSpan = new global::Microsoft.Maui.Controls.Span();
                spaceSpan.SetValue(global::Microsoft.Maui.Controls.Span.TextProperty, " ");
                formattedString.Spans.Add(spaceSpan);

                global::Microsoft.Maui.Controls.Span unitSpan = new global::Microsoft.Maui.Controls.Span();
                unitSpan.SetValue(global::Microsoft.Maui.Controls.Span.TextProperty, global::PrintCostCalculator3d.Resources.Localization.Strings.Piece);
                formattedString.Spans.Add(unitSpan);

                // The label receives FormattedText only and never Text, so the spans are its sole
                // content.
                priceLabel.SetValue(global::Microsoft.Maui.Controls.Label.FormattedTextProperty, formattedString);
                border.SetValue(global::Microsoft.Maui.Controls.Border.ContentProperty, priceLabel);
                grid.Children.Add(border);

                // The grid becomes the SwipeView's content only after all of its children and its
                // flyout are in place, and the fully built tree is then returned.
                swipeView.SetValue(global::Microsoft.Maui.Controls.ContentView.ContentProperty, grid);
                return swipeView;
            }

            /// <summary>
            /// A FindAncestor source searches up the tree for the nearest CollectionView. The path
            /// then reads a property of that view, so "BindingContext.EditItemCommand" yields the
            /// EditItemCommand of the view's binding context. The source can only be found once the
            /// row sits inside a CollectionView. Each call returns a new Binding, so no two targets
            /// share one.
            /// </summary>
            private static global::Microsoft.Maui.Controls.Binding CreateCommandBinding(string path)
            {
                global::Microsoft.Maui.Controls.RelativeBindingSource source = new global::Microsoft.Maui.Controls.RelativeBindingSource(
                    global::Microsoft.Maui.Controls.RelativeBindingSourceMode.FindAncestor,
                    typeof(global::Microsoft.Maui.Controls.CollectionView));
                return new global::Microsoft.Maui.Controls.Binding(path, source: source);
            }

            /// <summary>
            /// Looks up a key first in the root dictionary, when root is a ResourceDictionary, and
            /// then in the application's resources. A key defined in both places therefore gets the
            /// root's value.
            /// </summary>
            private object FindResource(string key)
            {
                if (root is global::Microsoft.Maui.Controls.ResourceDictionary rootDictionary && rootDictionary.TryGetValue(key, out object rootValue))
                    return rootValue;
                // Application.Current can be null. In that case the application lookup is skipped
                // and a key missing from root falls through to the exception below.
                global::Microsoft.Maui.Controls.Application application = global::Microsoft.Maui.Controls.Application.Current;
                if (application != null && application.Resources.TryGetValue(key, out object appValue))
                    return appValue;
                // A missing key throws instead of returning null. The error names the key, and
                // creating the row fails rather than producing an unstyled one.
                throw new global::System.Collections.Generic.KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
