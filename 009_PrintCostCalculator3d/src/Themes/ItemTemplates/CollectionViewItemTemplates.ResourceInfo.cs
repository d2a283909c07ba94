/*
 * Builds the collection view item template for ResourceInfo entries. Each item is a swipe view
 * wrapping a two-column grid: a fixed icon column and a stacked name and description. A left swipe
 * action and a context menu entry both open the entry's ResourceUrl. Both run OpenUriCommand, read
 * from the binding context of the nearest CollectionView ancestor rather than from the item
 * itself.
 */
using TelmeNia.Shared.Core.Documentation;
using TelmeNia.Shared.FontIcons;
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;
using System.Collections.Generic;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class CollectionViewItemTemplates : ResourceDictionary
    {
        /// <summary>
        /// The factory lambda runs every time the template is inflated, so each item gets its own
        /// controls, bindings and name scope.
        /// </summary>
        DataTemplate CreateResourceInfoTemplate() => new(() =>
        {
            // Swipe action: open the resource in the browser
            SwipeItem swipeItem = new()
            {
                Text = Strings.ViewInBrowser,
                IconImageSource = new FontImageSource
                {
                    FontFamily = (string)GetStaticResource("MaterialDesignIcons"),
                    Glyph = MaterialIcons.MicrosoftInternetExplorer,
                    Size = (double)GetStaticResource("DefaultIconSize"),
                },
            };
            // SetValue copies the looked-up colour once when the item is built, unlike the dynamic
            // resource used for the menu icon.
            swipeItem.SetValue(SwipeItem.BackgroundColorProperty, GetStaticResource("Red"));
            swipeItem.IconImageSource.SetValue(FontImageSource.ColorProperty, GetStaticResource("White"));
            // The command comes from the list's view model, while the parameter binds against the
            // item's own ResourceInfo.
            swipeItem.SetBinding(MenuItem.CommandProperty, CreateOpenUriCommandBinding());
            swipeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding(nameof(ResourceInfo.ResourceUrl)));

            // Context menu: the same action for desktop
            FontImageSource menuIcon = new()
            {
                FontFamily = (string)GetStaticResource("MaterialDesignIcons"),
                Glyph = MaterialIcons.PencilOutline,
                Size = (double)GetStaticResource("DefaultIconSize"),
            };
            // A dynamic resource re-resolves PrimaryColor whenever that resource changes, so the
            // menu icon follows theme switches.
            menuIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");

            MenuFlyoutItem menuFlyoutItem = new()
            {
                Text = Strings.ViewInBrowser,
                IconImageSource = menuIcon,
            };
            menuFlyoutItem.SetBinding(MenuItem.CommandProperty, CreateOpenUriCommandBinding());
            menuFlyoutItem.SetBinding(MenuItem.CommandParameterProperty, new Binding(nameof(ResourceInfo.ResourceUrl)));

            MenuFlyout menuFlyout = new();
            menuFlyout.Add(menuFlyoutItem);

            Label iconLabel = new()
            {
                Margin = new Thickness(3.5, 0, 0, 0),
                Style = (Style)GetStaticResource("Style.Core.Label.Icon"),
                Text = SyncfusionIcons.Fav,
                FontSize = 24,
            };
            iconLabel.SetValue(Label.TextColorProperty, GetStaticResource("Red"));

            Label resourceLabel = new()
            {
                LineBreakMode = LineBreakMode.NoWrap,
                Style = (Style)GetStaticResource("Style.Core.Label.Primary"),
            };
            resourceLabel.SetBinding(Label.TextProperty, new Binding(nameof(ResourceInfo.Resource)));

            Label descriptionLabel = new()
            {
                Style = (Style)GetStaticResource("Style.Core.Label.Default"),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 12,
            };
            Grid.SetRow(descriptionLabel, 1);
            descriptionLabel.SetBinding(Label.TextProperty, new Binding(nameof(ResourceInfo.Description)));

            StackLayout stackLayout = new()
            {
                Spacing = 1,
                Padding = new Thickness(2, 5, -10, 0),
            };
            // Column 1 is the star column, so the text block takes whatever width remains after
            // the 48-unit icon column.
            Grid.SetColumn(stackLayout, 1);
            stackLayout.Children.Add(resourceLabel);
            stackLayout.Children.Add(descriptionLabel);

            // With a 400-unit-wide cell, the text column gets 400 − 32 (padding) − 48 (icon) − 16
            // (spacing) = 304 units.
            Grid grid = new()
            {
                Padding = new Thickness(16, 12),
                ColumnSpacing = 16,
                RowSpacing = 2,
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(48)),
                    new ColumnDefinition(GridLength.Star)),
            };
            // Attaching the flyout to the grid makes the menu appear when the item content itself
            // is right-clicked.
            FlyoutBase.SetContextFlyout(grid, menuFlyout);
            grid.Children.Add(iconLabel);
            grid.Children.Add(stackLayout);

            SwipeView swipeView = new()
            {
                Content = grid,
            };
            swipeView.LeftItems.Add(swipeItem);

            // Each inflated item gets a separate name scope, so every instance can register the
            // name "grid" without clashing with other items.
            NameScope nameScope = new();
            NameScope.SetNameScope(swipeView, nameScope);
            ((INameScope)nameScope).RegisterName("grid", grid);
            // StyleId is assigned only when it is still unset, so an existing value is kept.
            if (grid.StyleId is null)
                grid.StyleId = "grid";

            return swipeView;
        });

        /// <summary>
        /// A RelativeBindingSource in FindAncestor mode walks up from the item to the closest
        /// CollectionView. The path then reads OpenUriCommand from that view's BindingContext,
        /// which the item's own ResourceInfo context cannot supply.
        /// </summary>
        static Binding CreateOpenUriCommandBinding() =>
            new("BindingContext.OpenUriCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));

    }
}
