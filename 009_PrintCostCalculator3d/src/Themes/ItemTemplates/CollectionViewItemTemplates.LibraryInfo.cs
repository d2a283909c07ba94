/*
 * Builds, in code, the visual tree for one open-source library entry in a CollectionView: a
 * SwipeView wrapping a two-row Grid. The grid holds a favorite icon, a details grid bound to
 * Library, Description and License, and a strip showing whether the library was modified. A left
 * swipe item and a context-menu item both run OpenUriCommand from the enclosing CollectionView's
 * BindingContext, passing the item's LibraryUrl. Most resources are read once through Resource
 * while the tree is built, and each call to LoadDataTemplate creates a new tree with its own name
 * scope.
 */
using TelmeNia.Shared.FontIcons;
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates : ResourceDictionary
{
    private sealed partial class LibraryInfoTemplate
    {
        internal object LoadDataTemplate()
        {
            // Tablets get 48-unit icon rows and columns in the details grid, other devices 32, so
            // on a phone the title and license rows are each 32 high.
            bool isTablet = DeviceInfo.Idiom == DeviceIdiom.Tablet;
            double iconLength = isTablet ? 48 : 32;

            SwipeView swipeView = new();
            // The name scope is attached to the swipe view, so the "grid" name registered below
            // resolves within this item's own tree.
            NameScope nameScope = new();
            NameScope.SetNameScope(swipeView, nameScope);

            // Swipe action to open the library's web page
            FontImageSource swipeIcon = new() { Glyph = MaterialIcons.MicrosoftInternetExplorer };
            // These values are copied when the tree is built, so later changes to these resources
            // are not picked up; a missing key gives null.
            swipeIcon.SetValue(FontImageSource.FontFamilyProperty, Resource("MaterialDesignIcons"));
            swipeIcon.SetValue(FontImageSource.ColorProperty, Resource("White"));
            swipeIcon.SetValue(FontImageSource.SizeProperty, Resource("DefaultIconSize"));

            SwipeItem viewInBrowserItem = new() { Text = Strings.ViewInBrowser };
            // The item's BindingContext is the library entry, so the command is taken from the
            // CollectionView's BindingContext through a relative ancestor binding.
            viewInBrowserItem.SetBinding(MenuItem.CommandProperty, OpenUriCommandBinding());
            viewInBrowserItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("LibraryUrl"));
            viewInBrowserItem.SetValue(SwipeItem.BackgroundColorProperty, Resource("Red"));
            viewInBrowserItem.IconImageSource = swipeIcon;
            swipeView.LeftItems.Add(viewInBrowserItem);

            // Column 0 is a fixed 48 wide for the favorite icon and column 1 takes the rest. Row 0
            // takes the remaining height and row 1 sizes to the state strip.
            Grid grid = new()
            {
                Padding = new Thickness(16, 12),
                ColumnSpacing = 16,
                RowSpacing = 2,
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(new GridLength(48)), new ColumnDefinition(GridLength.Star)),
                RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto)),
            };
            ((INameScope)nameScope).RegisterName("grid", grid);
            // StyleId matches the name registered in the scope above.
            grid.StyleId = "grid";

            // Context menu with the same action
            FontImageSource flyoutIcon = new() { Glyph = MaterialIcons.PencilOutline };
            flyoutIcon.SetValue(FontImageSource.FontFamilyProperty, Resource("MaterialDesignIcons"));
            // Unlike the fixed lookups, this dynamic resource follows later changes to
            // PrimaryColor.
            flyoutIcon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
            flyoutIcon.SetValue(FontImageSource.SizeProperty, Resource("DefaultIconSize"));

            MenuFlyoutItem viewInBrowserFlyoutItem = new() { Text = Strings.ViewInBrowser };
            viewInBrowserFlyoutItem.SetBinding(MenuItem.CommandProperty, OpenUriCommandBinding());
            viewInBrowserFlyoutItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("LibraryUrl"));
            viewInBrowserFlyoutItem.IconImageSource = flyoutIcon;

            MenuFlyout contextFlyout = new();
            contextFlyout.Add(viewInBrowserFlyoutItem);
            // The context menu is attached to the inner grid, not to the swipe view.
            FlyoutBase.SetContextFlyout(grid, contextFlyout);

            // With no row or column set, the favorite icon sits at row 0, column 0.
            Label favoriteLabel = new() { Margin = new Thickness(3.5, 0, 0, 0) };
            favoriteLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Icon"));
            favoriteLabel.Text = SyncfusionIcons.Fav;
            favoriteLabel.SetValue(Label.TextColorProperty, Resource("Red"));
            favoriteLabel.FontSize = 24;
            grid.Children.Add(favoriteLabel);

            // Library details
            Grid detailsGrid = new()
            {
                RowSpacing = 1,
                Padding = new Thickness(2, 5, -10, 0),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(new GridLength(iconLength)), new ColumnDefinition(GridLength.Star)),
                RowDefinitions = new RowDefinitionCollection(new RowDefinition(new GridLength(iconLength)), new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(iconLength))),
            };
            // The details grid fills column 1 of row 0 in the outer grid. Its rows are icon
            // height, remaining space and icon height, for example 32 / * / 32 on a phone.
            Grid.SetColumn(detailsGrid, 1);

            Label libraryLabel = new() { LineBreakMode = LineBreakMode.NoWrap };
            // Spanning both columns keeps the title from being confined to the narrow icon column.
            // NoWrap keeps it on one line.
            Grid.SetColumnSpan(libraryLabel, 2);
            libraryLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Primary"));
            libraryLabel.SetBinding(Label.TextProperty, new Binding("Library"));
            detailsGrid.Children.Add(libraryLabel);

            Label descriptionLabel = new();
            Grid.SetColumnSpan(descriptionLabel, 2);
            // The description fills the flexible middle row and wraps, so long text grows the
            // item's height.
            Grid.SetRow(descriptionLabel, 1);
            descriptionLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Default"));
            descriptionLabel.LineBreakMode = LineBreakMode.WordWrap;
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
            detailsGrid.Children.Add(descriptionLabel);

            Label licenseIconLabel = new() { Text = SyncfusionIcons.Termsofservice };
            // The license icon sits in column 0 of the last row, and the license text sits beside
            // it in column 1.
            Grid.SetRow(licenseIconLabel, 2);
            licenseIconLabel.SetValue(Label.FontFamilyProperty, Resource("FontIcons"));
            licenseIconLabel.HorizontalTextAlignment = TextAlignment.Start;
            licenseIconLabel.VerticalTextAlignment = TextAlignment.Center;
            licenseIconLabel.Margin = new Thickness(0);
            detailsGrid.Children.Add(licenseIconLabel);

            Label licenseLabel = new() { Margin = new Thickness(0) };
            Grid.SetRow(licenseLabel, 2);
            Grid.SetColumn(licenseLabel, 1);
            licenseLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Small"));
            licenseLabel.LineBreakMode = LineBreakMode.WordWrap;
            licenseLabel.SetBinding(Label.TextProperty, new Binding("License"));
            licenseLabel.VerticalTextAlignment = TextAlignment.Center;
            detailsGrid.Children.Add(licenseLabel);

            grid.Children.Add(detailsGrid);

            // State of the library (original or modified)
            HorizontalStackLayout stateLayout = new() { Spacing = 2 };
            // The state strip takes row 1 of the outer grid across both columns, below the icon
            // and the details.
            Grid.SetRow(stateLayout, 1);
            Grid.SetColumnSpan(stateLayout, 2);
            // Gray200 is used under the light theme and Gray800 under the dark theme.
            stateLayout.SetAppTheme(VisualElement.BackgroundProperty, Resource("Gray200"), Resource("Gray800"));
            stateLayout.Margin = new Thickness(0, 8);

            Style stateIconStyle = new(typeof(Label)) { BasedOn = (Style)Resource("Style.Core.Label.Icon.MaterialDesign") };
            // While StateChanged matches "True", this trigger's Red setter takes over from the
            // style's Green default setter added below.
            DataTrigger stateIconTrigger = new(typeof(Label)) { Binding = new Binding("StateChanged"), Value = "True" };
            stateIconTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Resource("Red") });
            stateIconStyle.Triggers.Add(stateIconTrigger);
            stateIconStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Resource("Green") });

            Label stateIconLabel = new()
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = MaterialIcons.CheckboxMarkedCircleOutline,
                Style = stateIconStyle,
            };
            stateLayout.Children.Add(stateIconLabel);

            Style stateTextStyle = new(typeof(Label)) { BasedOn = (Style)Resource("Style.Core.Label.Default") };
            DataTrigger stateTextTrigger = new(typeof(Label)) { Binding = new Binding("StateChanged"), Value = "True" };
            // The text switches the same way: ResourceModified while the trigger is active,
            // ResourceOriginalState otherwise.
            stateTextTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.ResourceModified });
            stateTextStyle.Triggers.Add(stateTextTrigger);
            stateTextStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.ResourceOriginalState });

            Label stateTextLabel = new()
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = stateTextStyle,
            };
            stateLayout.Children.Add(stateTextLabel);

            grid.Children.Add(stateLayout);

            // The grid becomes the swipe view's only content, and the swipe view is the root
            // returned for the item.
            swipeView.Content = grid;
            return swipeView;
        }

        /// <summary>
        /// Builds a new binding on each call. It looks up the visual tree for the nearest
        /// CollectionView and reads OpenUriCommand from that view's BindingContext.
        /// </summary>
        static Binding OpenUriCommandBinding()
            => new("BindingContext.OpenUriCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));

        /// <summary>
        /// Returns null when there is no current Application or the key is not in its resources;
        /// otherwise it returns the stored object unchanged.
        /// </summary>
        static object Resource(string key)
            => Application.Current?.Resources.TryGetValue(key, out object value) == true ? value : null;
    }
}
