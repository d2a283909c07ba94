/*
 * Builds the item template for version entries: each item is a swipe view around a two-row grid,
 * with the version text on top and a nested list of that version's changes below. Delete is
 * offered twice, as a left swipe action and as a context menu on the grid. Both delete items bind
 * to the same command, found on the nearest enclosing CollectionView's binding context, and pass
 * the item itself as the parameter. Styles, colors and templates are fetched through
 * GetStaticResource, which checks this dictionary first and then the application's resources.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates : ResourceDictionary
{
    internal DataTemplate CreateVersionInfoTemplate()
    {
        // The factory runs once per realized item, so each item gets its own controls and name
        // scope.
        return new DataTemplate(() =>
        {
            SwipeView swipeView = new();
            Grid grid = new();

            NameScope nameScope = new();
            // The name scope is attached to the template root so that "grid" can be found by name
            // within this item only.
            NameScope.SetNameScope(swipeView, nameScope);
            ((INameScope)nameScope).RegisterName("grid", grid);
            // The StyleId is set to the registered name only if nothing has set one already.
            if (grid.StyleId == null)
            {
                grid.StyleId = "grid";
            }

            // Swipe action
            SwipeItem swipeDeleteItem = new()
            {
                IsEnabled = false,
                Text = Strings.Delete,
            };
            // The command comes from the list's binding context, not from the item, and "." passes
            // the bound item as the parameter.
            swipeDeleteItem.SetBinding(MenuItem.CommandProperty, CreateDeleteCommandBinding());
            swipeDeleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            swipeDeleteItem.SetValue(SwipeItem.BackgroundColorProperty, GetStaticResource("Red"));

            FontImageSource swipeDeleteIcon = new()
            {
                Glyph = MaterialIcons.DeleteOutline,
            };
            swipeDeleteIcon.SetValue(FontImageSource.FontFamilyProperty, GetStaticResource("MaterialDesignIcons"));
            swipeDeleteIcon.SetValue(FontImageSource.ColorProperty, GetStaticResource("White"));
            swipeDeleteIcon.SetValue(FontImageSource.SizeProperty, GetStaticResource("DefaultIconSize"));
            swipeDeleteItem.IconImageSource = swipeDeleteIcon;

            // Left items are revealed by swiping the item to the right.
            swipeView.LeftItems.Add(swipeDeleteItem);

            // Content
            grid.Padding = new Thickness(16d, 2d);
            grid.ColumnSpacing = 16d;
            grid.RowSpacing = 2d;
            // Row 0 sizes to the version label, and row 1 takes the remaining height for the
            // changes list.
            grid.RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star));

            // Context menu
            MenuFlyoutItem flyoutDeleteItem = new()
            {
                IsEnabled = false,
                Text = Strings.Delete,
            };
            flyoutDeleteItem.SetBinding(MenuItem.CommandProperty, CreateDeleteCommandBinding());
            flyoutDeleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

            FontImageSource flyoutDeleteIcon = new()
            {
                Glyph = MaterialIcons.DeleteOutline,
            };
            flyoutDeleteIcon.SetValue(FontImageSource.FontFamilyProperty, GetStaticResource("MaterialDesignIcons"));
            // This icon color is a dynamic resource, so it follows later changes to PrimaryColor,
            // unlike the static white on the swipe icon.
            flyoutDeleteIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
            flyoutDeleteIcon.SetValue(FontImageSource.SizeProperty, GetStaticResource("DefaultIconSize"));
            flyoutDeleteItem.IconImageSource = flyoutDeleteIcon;

            MenuFlyout menuFlyout = new();
            menuFlyout.Add(flyoutDeleteItem);
            FlyoutBase.SetContextFlyout(grid, menuFlyout);

            Label versionLabel = new()
            {
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalTextAlignment = TextAlignment.Center,
            };
            versionLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("Style.Core.Label.Medium"));
            versionLabel.SetBinding(Label.TextProperty, new Binding("Version"));
            grid.Children.Add(versionLabel);

            CollectionView changesView = new()
            {
                SelectionMode = SelectionMode.None,
            };
            Grid.SetRow(changesView, 1);
            changesView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Changes"));
            // Each change is rendered by a separate template, looked up by its resource key.
            changesView.SetValue(ItemsView.ItemTemplateProperty, GetStaticResource("DataTemplate.Custom.CollectionView.ChangeInfo"));
            grid.Children.Add(changesView);

            swipeView.Content = grid;
            return swipeView;
        });
    }

    /// <summary>
    /// FindAncestor walks up from the bound element to the first enclosing CollectionView and binds
    /// to that view's BindingContext.
    /// </summary>
    static Binding CreateDeleteCommandBinding()
    {
        return new Binding(
            "BindingContext.DeleteItemFromCalculationCommand",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));
    }

    /// <summary>
    /// The lookup checks this dictionary, then Application.Current's resources; a key found in
    /// neither yields null, and that null is what SetValue then receives.
    /// </summary>
    object GetStaticResource(string key)
    {
        if (TryGetValue(key, out object value))
        {
            return value;
        }
        if (Application.Current?.Resources is ResourceDictionary appResources && appResources.TryGetValue(key, out value))
        {
            return value;
        }
        return null;
    }
}
