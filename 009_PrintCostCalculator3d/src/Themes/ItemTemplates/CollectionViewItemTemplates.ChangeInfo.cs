/*
 * Builds, in code, the visual tree for one change-log entry shown in a CollectionView: a SwipeView
 * wrapping a two-column Grid, with the change text on the left and a colored icon badge on the
 * right. A left swipe item and a context-menu item each bind to the
 * DeleteItemFromCalculationCommand on the BindingContext of the enclosing CollectionView, and each
 * passes the entry itself as the parameter. Theme values come from the resources of
 * Application.Current through a local lookup. The badge color comes from DataTriggers on the
 * entry's Type string and falls back to green.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class CollectionViewItemTemplates : ResourceDictionary
    {
        private sealed partial class ChangeInfoItemTemplate
        {
            internal object LoadDataTemplate()
            {
                // Yields null when Application.Current is null or the key is absent, because `==
                // true` treats a null-propagated result as false.
                static object Resource(string key) =>
                    Application.Current?.Resources.TryGetValue(key, out var value) == true ? value : null;

                var swipeView = new SwipeView();
                var grid = new Grid();
                // Each call makes a new NameScope, so the "grid" name registered below stays local
                // to this item's tree and does not clash across items.
                var nameScope = new NameScope();
                NameScope.SetNameScope(swipeView, nameScope);
                ((INameScope)nameScope).RegisterName("grid", grid);
                // The registered name becomes the StyleId only if no other code has set one.
                if (grid.StyleId == null)
                {
                    grid.StyleId = "grid";
                }

                // Swipe delete action
                var swipeIcon = new FontImageSource();
                swipeIcon.SetValue(FontImageSource.FontFamilyProperty, Resource("MaterialDesignIcons"));
                swipeIcon.SetValue(FontImageSource.GlyphProperty, MaterialIcons.DeleteOutline);
                swipeIcon.SetValue(FontImageSource.ColorProperty, Resource("White"));
                swipeIcon.SetValue(FontImageSource.SizeProperty, Resource("DefaultIconSize"));

                var deleteSwipeItem = new SwipeItem();
                deleteSwipeItem.SetValue(MenuItem.IsEnabledProperty, false);
                deleteSwipeItem.SetValue(MenuItem.TextProperty, Strings.Delete);
                // FindAncestor climbs to the enclosing CollectionView, so the command comes from
                // that view's BindingContext and not from the item, while "." sends the item
                // itself.
                deleteSwipeItem.SetBinding(MenuItem.CommandProperty, new Binding(
                    "BindingContext.DeleteItemFromCalculationCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
                deleteSwipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                deleteSwipeItem.SetValue(SwipeItem.BackgroundColorProperty, Resource("Red"));
                deleteSwipeItem.SetValue(MenuItem.IconImageSourceProperty, swipeIcon);
                // LeftItems are revealed by swiping from the left edge toward the right.
                swipeView.LeftItems.Add(deleteSwipeItem);

                grid.Padding = new Thickness(16, 0);
                grid.ColumnSpacing = 16;
                grid.RowSpacing = 0;
                // The badge gets a fixed 100-unit column and the text takes the rest; on a
                // 400-wide row that leaves 400 − 32 padding − 16 spacing − 100 = 252 for the text.
                grid.ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(100)));

                // Context menu delete action
                var flyoutIcon = new FontImageSource();
                flyoutIcon.SetValue(FontImageSource.FontFamilyProperty, Resource("MaterialDesignIcons"));
                flyoutIcon.SetValue(FontImageSource.GlyphProperty, MaterialIcons.DeleteOutline);
                // Uses a dynamic resource, so this icon follows later changes to PrimaryColor,
                // while the swipe icon reads White only once.
                flyoutIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
                flyoutIcon.SetValue(FontImageSource.SizeProperty, Resource("DefaultIconSize"));

                var deleteFlyoutItem = new MenuFlyoutItem();
                deleteFlyoutItem.SetValue(MenuItem.IsEnabledProperty, false);
                deleteFlyoutItem.SetValue(MenuItem.TextProperty, Strings.Delete);
                deleteFlyoutItem.SetBinding(MenuItem.CommandProperty, new Binding(
                    "BindingContext.DeleteItemFromCalculationCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView))));
                deleteFlyoutItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                deleteFlyoutItem.SetValue(MenuItem.IconImageSourceProperty, flyoutIcon);

                var flyout = new MenuFlyout();
                flyout.Add(deleteFlyoutItem);
                // The flyout is attached to the grid, so it opens over the row content and not
                // over the swipe actions.
                FlyoutBase.SetContextFlyout(grid, flyout);

                // Changelog text
                var changelogLabel = new Label();
                changelogLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Small"));
                changelogLabel.LineBreakMode = LineBreakMode.WordWrap;
                changelogLabel.VerticalTextAlignment = TextAlignment.Center;
                changelogLabel.Margin = new Thickness(0, 2);

                var formattedText = new FormattedString();
                // A fixed " - " span comes before the bound text, so a Changelog of "Fixed crash"
                // shows as " - Fixed crash".
                formattedText.Spans.Add(new Span { Text = " - " });
                var changelogSpan = new Span();
                changelogSpan.SetBinding(Span.TextProperty, new Binding("Changelog"));
                formattedText.Spans.Add(changelogSpan);
                changelogLabel.FormattedText = formattedText;
                grid.Children.Add(changelogLabel);

                // Change type badge
                var badge = new Border
                {
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                };
                // The text label has no column set, so it stays in column 0.
                Grid.SetColumn(badge, 1);

                // Each item gets its own Style instance, based on the card style; a missing
                // resource leaves BasedOn null.
                var badgeStyle = new Style(typeof(Border))
                {
                    BasedOn = (Style)Resource("Style.Core.Border.CardView"),
                };
                // Each trigger matches the exact string, so "BugFix" gives orange, and any other
                // value, such as "Added" or null, keeps the green base setter.
                badgeStyle.Triggers.Add(CreateTypeTrigger("BugFix", Brush.Orange));
                badgeStyle.Triggers.Add(CreateTypeTrigger("Changed", Brush.Yellow));
                badgeStyle.Triggers.Add(CreateTypeTrigger("Updated", Brush.Purple));
                badgeStyle.Triggers.Add(CreateTypeTrigger("Improved", Brush.Blue));
                badgeStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundProperty, Value = Brush.Green });
                badge.Style = badgeStyle;

                var iconLabel = new Label
                {
                    Margin = new Thickness(4),
                };
                iconLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Icon.MaterialDesign"));
                // The converter turns the Type string into an icon glyph; if the resource is
                // missing, the cast yields null and the raw Type is bound instead.
                iconLabel.SetBinding(Label.TextProperty, new Binding(
                    "Type",
                    converter: (IValueConverter)Resource("StringToChangelogIconConverter")));
                iconLabel.VerticalTextAlignment = TextAlignment.Center;
                iconLabel.HorizontalTextAlignment = TextAlignment.Center;
                badge.Content = iconLabel;
                grid.Children.Add(badge);

                swipeView.Content = grid;
                return swipeView;

                // This local function is declared after the return, but C# allows the calls above
                // it to use it.
                static DataTrigger CreateTypeTrigger(string type, Brush background)
                {
                    var trigger = new DataTrigger(typeof(Border))
                    {
                        Binding = new Binding("Type"),
                        Value = type,
                    };
                    trigger.Setters.Add(new Setter { Property = VisualElement.BackgroundProperty, Value = background });
                    return trigger;
                }
            }
        }
    }
}
