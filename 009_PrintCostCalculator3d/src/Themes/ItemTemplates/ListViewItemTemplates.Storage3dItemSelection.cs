/*
 * Defines a reusable row template for a list of storage items, built in code rather than markup.
 * Each row shows a selection checkbox, a round color swatch from the item's material, a stack with
 * the item name, material name and SKU, and the amount with its unit. The nested converter turns
 * the material's color string into a Color for the swatch.
 */
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;
using Syncfusion.Maui.ListView;
using System;
using System.Globalization;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    public static DataTemplate StorageItemTemplate { get; } = new(() =>
    {
        CheckBox selectedCheckBox = new() { VerticalOptions = LayoutOptions.Center };
        // Binds to the enclosing ListViewItem found up the visual tree rather than to the data
        // item, so the checkbox mirrors the list's own selection state.
        selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(ListViewItem.IsSelected),
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem))));

        // A corner radius of half the 24-unit size makes the box render as a circle.
        BoxView colorBox = new()
        {
            WidthRequest = 24,
            HeightRequest = 24,
            CornerRadius = 12,
            VerticalOptions = LayoutOptions.Center,
        };
        colorBox.SetBinding(BoxView.ColorProperty, new Binding("Material.ColorCode", converter: new ColorCodeConverter()));

        Label nameLabel = new() { FontAttributes = FontAttributes.Bold };
        nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(Storage3dItem.Name)));

        Label materialNameLabel = new();
        materialNameLabel.SetBinding(Label.TextProperty, new Binding("Material.Name"));

        Label skuLabel = new() { FontSize = 12 };
        skuLabel.SetBinding(Label.TextProperty, new Binding("Material.SKU"));

        VerticalStackLayout details = new()
        {
            VerticalOptions = LayoutOptions.Center,
            Children = { nameLabel, materialNameLabel, skuLabel },
        };
        details.SetBinding(BindableObject.BindingContextProperty, new Binding("."));

        Label amountLabel = new() { VerticalOptions = LayoutOptions.Center };
        // OneWay keeps the label display-only, so nothing is written back to Amount.
        amountLabel.SetBinding(Label.TextProperty, new Binding(nameof(Storage3dItem.Amount), BindingMode.OneWay));

        Label unitLabel = new() { VerticalOptions = LayoutOptions.Center };
        unitLabel.SetBinding(Label.TextProperty, new Binding("Material.Unit"));

        HorizontalStackLayout amount = new()
        {
            Spacing = 4,
            VerticalOptions = LayoutOptions.Center,
            Children = { amountLabel, unitLabel },
        };

        // Columns hold checkbox, swatch, details and amount in that order; only the details column
        // is Star, so it takes the leftover width.
        Grid grid = new()
        {
            Padding = new Thickness(8, 4),
            ColumnSpacing = 8,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
            },
        };
        grid.Add(selectedCheckBox, 0, 0);
        grid.Add(colorBox, 1, 0);
        grid.Add(details, 2, 0);
        grid.Add(amount, 3, 0);
        return grid;
    });

    sealed class ColorCodeConverter : IValueConverter
    {
        /// <summary>
        /// For example "#FF0000" yields red, while null, a non-string or an unparsable code yields
        /// Transparent, hiding the swatch instead of failing.
        /// </summary>
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is string code && Color.TryParse(code, out Color color) ? color : Colors.Transparent;

        /// <summary>
        /// Converts a Color back to an ARGB hex string; any other value gives null.
        /// </summary>
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is Color color ? color.ToArgbHex() : null;
    }
}
