/*
 * Builds in code the item template for a collection of 3D usage entries in a calculation. Each row
 * is a SwipeView around a three-column Grid that shows name, SKU, note, quantity and package price
 * per size. Swipe items and a context flyout give the same edit, edit-amount and delete actions.
 * Each action binds to a command on the enclosing CollectionView's BindingContext and passes the
 * row's own data as its parameter. Styles, colors, fonts and sizes come from GetResource, which
 * checks this dictionary before the application resources.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates :
    ResourceDictionary
{

    /// <summary>
    /// The factory runs once for each row that is created, so every row gets its own controls and
    /// its own name scope.
    /// </summary>
    private DataTemplate CreateItem3dUsageTemplate() => new(CreateItem3dUsageView);

    private View CreateItem3dUsageView()
    {
        SwipeView swipeView = new();
        // A separate scope for each row lets every row register the name "Grid" without clashing
        // with other rows.
        NameScope nameScope = new();
        NameScope.SetNameScope(swipeView, nameScope);

        // Delete sits alone in LeftItems, apart from the two edit actions in RightItems.
        swipeView.LeftItems.Add(CreateSwipeItem(Strings.Delete, "BindingContext.DeleteItemFromCalculationCommand", "Red", MaterialIcons.DeleteOutline));
        swipeView.RightItems.Add(CreateSwipeItem(Strings.Edit, "BindingContext.EditItemCommand", "Green", MaterialIcons.PencilOutline));
        swipeView.RightItems.Add(CreateSwipeItem(Strings.EditAmount, "BindingContext.EditQuantityItemCommand", "Orange", MaterialIcons.Numeric));

        Grid grid = new()
        {
            StyleId = "Grid",
            Padding = new Thickness(16, 12),
            ColumnSpacing = 16,
            RowSpacing = 2,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star),
            },
        };
        ((INameScope)nameScope).RegisterName("Grid", grid);

        // The context flyout repeats the three swipe actions with the same command paths, so both
        // gestures reach the same commands.
        MenuFlyout contextFlyout = new()
        {
            CreateMenuItem(Strings.Edit, "BindingContext.EditItemCommand", MaterialIcons.PencilOutline),
            CreateMenuItem(Strings.EditAmount, "BindingContext.EditQuantityItemCommand", MaterialIcons.Numeric),
            CreateMenuItem(Strings.Delete, "BindingContext.DeleteItemFromCalculationCommand", MaterialIcons.DeleteOutline),
        };
        FlyoutBase.SetContextFlyout(grid, contextFlyout);

        Label nameLabel = new()
        {
            Style = (Style)GetResource("Style.Core.Label.Default"),
            VerticalTextAlignment = TextAlignment.Center,
        };
        // Paths here resolve against the row's BindingContext, so "Item.Name" reads the Name of
        // the row's nested Item.
        nameLabel.SetBinding(Label.TextProperty, "Item.Name");
        grid.Children.Add(nameLabel);

        Label skuLabel = new()
        {
            Style = (Style)GetResource("Style.Core.Label.Small"),
        };
        Grid.SetRow(skuLabel, 1);
        skuLabel.SetBinding(Label.TextProperty, "Item.SKU");
        grid.Children.Add(skuLabel);

        Label noteLabel = new()
        {
            HorizontalTextAlignment = TextAlignment.End,
            Style = (Style)GetResource("Style.Core.Label.Small"),
            VerticalTextAlignment = TextAlignment.Center,
        };
        Grid.SetColumn(noteLabel, 1);
        // The note sits in column 1 and spans both rows, so it is centered against the name and
        // the SKU together.
        Grid.SetRowSpan(noteLabel, 2);
        noteLabel.SetBinding(Label.TextProperty, "Item.Note");
        grid.Children.Add(noteLabel);

        Span quantityValueSpan = new();
        // Only this span is bound; the localized caption and ": " are fixed text, giving for
        // example "Quantity: 3".
        quantityValueSpan.SetBinding(Span.TextProperty, "Quantity");
        Label quantityLabel = new()
        {
            Style = (Style)GetResource("Style.Core.Label.Default"),
            FormattedText = new FormattedString
            {
                Spans =
                {
                    new Span { Text = Strings.Quantity },
                    new Span { Text = ": " },
                    quantityValueSpan,
                },
            },
        };
        Grid.SetColumn(quantityLabel, 2);
        grid.Children.Add(quantityLabel);

        HorizontalStackLayout priceLayout = new();
        Grid.SetRow(priceLayout, 1);
        Grid.SetColumn(priceLayout, 2);

        Label priceLabel = new()
        {
            Style = (Style)GetResource("Style.Core.Label.Primary"),
            TextColor = (Color)GetResource("Green"),
        };
        // {0:C} uses the current culture's currency format. For example, a price of 24.99 in en-US
        // shows "$24.99", and the following label adds "/1000" for a package size of 1000.
        priceLabel.SetBinding(Label.TextProperty, new Binding("Item.PackagePrice", stringFormat: "{0:C}"));
        priceLayout.Children.Add(priceLabel);

        Span packageSizeSpan = new();
        packageSizeSpan.SetBinding(Span.TextProperty, "Item.PackageSize");
        Label packageSizeLabel = new()
        {
            Style = (Style)GetResource("Style.Core.Label.Default"),
            FormattedText = new FormattedString
            {
                Spans =
                {
                    new Span { Text = "/" },
                    packageSizeSpan,
                },
            },
        };
        priceLayout.Children.Add(packageSizeLabel);

        grid.Children.Add(priceLayout);

        swipeView.Content = grid;
        return swipeView;
    }

    /// <summary>
    /// colorKey is a resource key, not a color value. The "DefaultIconSize" resource must resolve
    /// to a boxed double, because unboxing a null result throws.
    /// </summary>
    private SwipeItem CreateSwipeItem(string text, string commandPath, string colorKey, string glyph)
    {
        SwipeItem swipeItem = new()
        {
            Text = text,
            BackgroundColor = (Color)GetResource(colorKey),
            IconImageSource = new FontImageSource
            {
                FontFamily = (string)GetResource("MaterialDesignIcons"),
                Glyph = glyph,
                Color = (Color)GetResource("White"),
                Size = (double)GetResource("DefaultIconSize"),
            },
        };
        // The command comes from the ancestor CollectionView's context, while "." passes the row's
        // own data as the parameter.
        swipeItem.SetBinding(MenuItem.CommandProperty, CreateCollectionViewBinding(commandPath));
        swipeItem.SetBinding(MenuItem.CommandParameterProperty, ".");
        return swipeItem;
    }

    private MenuFlyoutItem CreateMenuItem(string text, string commandPath, string glyph)
    {
        // The color is set as a dynamic resource, so it follows later changes to PrimaryColor.
        // Swipe icons, by contrast, keep the White value read once at creation.
        FontImageSource icon = new()
        {
            FontFamily = (string)GetResource("MaterialDesignIcons"),
            Glyph = glyph,
        };
        ((IDynamicResourceHandler)icon).SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");
        icon.Size = (double)GetResource("DefaultIconSize");

        MenuFlyoutItem menuItem = new()
        {
            Text = text,
            IconImageSource = icon,
        };
        menuItem.SetBinding(MenuItem.CommandProperty, CreateCollectionViewBinding(commandPath));
        menuItem.SetBinding(MenuItem.CommandParameterProperty, ".");
        return menuItem;
    }

    /// <summary>
    /// FindAncestor walks up to the nearest CollectionView, so paths must start with
    /// "BindingContext." to reach its view model.
    /// </summary>
    private static Binding CreateCollectionViewBinding(string path) =>
        new(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CollectionView)));

    private object GetResource(string key)
    {
        // Returns the local entry first, then the application entry, and null when neither
        // dictionary has the key.
        if (TryGetValue(key, out object value))
            return value;
        if (Application.Current?.Resources is ResourceDictionary appResources && appResources.TryGetValue(key, out value))
            return value;
        return null;
    }
}
