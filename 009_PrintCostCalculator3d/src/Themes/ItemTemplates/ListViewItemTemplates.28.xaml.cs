/*
 * Builds in code the row view for a material stock list: a package icon, a color swatch labelled
 * with its color code, the material name over its manufacturer, and the material type over a price
 * line. Styles and converters come from a lookup in this dictionary that falls back to application
 * resources. Content comes from bindings to a Material3d item that serves as the row's binding
 * context. The method returns the finished grid and keeps no state between calls.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    #region Templates
    object LoadMaterialStockRowTemplate()
    {
        // Checks this dictionary first, then the application's resources, so a key may be defined
        // in either place; Application.Current is assumed to be non-null.
        object Resource(string key) => TryGetValue(key, out object value) ? value : Application.Current!.Resources[key];

        // Four columns: a fixed 32-unit icon column, an auto-sized swatch, a star column for name
        // and manufacturer that takes the spare width, and an auto column for type and price, over
        // two equal rows.
        Grid grid = new()
        {
            StyleId = "Grid",
            Padding = new Thickness(16, 12),
            ColumnSpacing = 16,
            RowSpacing = 2,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(32)),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star),
            },
        };

        Label iconLabel = new()
        {
            Text = MaterialIcons.Package,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start,
            Style = (Style)Resource("Style.Core.Label.Icon.MaterialDesign"),
            FontSize = 12,
        };
        // The icon stays in column 0 by default and spans both rows, so it centres vertically
        // beside the two text lines.
        Grid.SetRowSpan(iconLabel, 2);
        grid.Children.Add(iconLabel);

        Border colorBorder = new();
        Grid.SetColumn(colorBorder, 1);
        Grid.SetRowSpan(colorBorder, 2);
        // The swatch background follows ColorCode, turned into a color by StringToColorConverter.
        colorBorder.SetBinding(VisualElement.BackgroundProperty,
            new Binding(nameof(Material3d.ColorCode), BindingMode.OneWay, (IValueConverter)Resource("StringToColorConverter")));
        colorBorder.Style = (Style)Resource("Style.Core.Border.PanelCardView");
        colorBorder.VerticalOptions = LayoutOptions.Center;
        colorBorder.WidthRequest = 92;
        colorBorder.HeightRequest = 36;
        colorBorder.Margin = new Thickness(0);

        Label colorCodeLabel = new();
        colorCodeLabel.SetBinding(Label.TextProperty, new Binding(nameof(Material3d.ColorCode)));
        colorCodeLabel.Style = (Style)Resource("Style.Core.Label.Small");
        // FindAncestor at level 1 resolves to the enclosing swatch Border, so the code text's
        // color comes from the swatch's own background through BrushToBlackWhiteConverter.
        colorCodeLabel.SetBinding(Label.TextColorProperty, new Binding("Background",
            converter: (IValueConverter)Resource("BrushToBlackWhiteConverter"),
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Border), 1)));
        colorCodeLabel.VerticalTextAlignment = TextAlignment.Center;
        colorCodeLabel.HorizontalTextAlignment = TextAlignment.Center;
        colorBorder.Content = colorCodeLabel;
        grid.Children.Add(colorBorder);

        Label nameLabel = new()
        {
            Style = (Style)Resource("Style.Core.Label.Default"),
        };
        Grid.SetColumn(nameLabel, 2);
        nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(Material3d.Name)));
        nameLabel.VerticalTextAlignment = TextAlignment.Center;
        grid.Children.Add(nameLabel);

        Label manufacturerLabel = new()
        {
            Style = (Style)Resource("Style.Core.Label.Small"),
        };
        // Row 1 of the star column puts the manufacturer directly beneath the name; the nested
        // path reads Name from the item's Manufacturer.
        Grid.SetRow(manufacturerLabel, 1);
        Grid.SetColumn(manufacturerLabel, 2);
        manufacturerLabel.SetBinding(Label.TextProperty, new Binding("Manufacturer.Name"));
        grid.Children.Add(manufacturerLabel);

        Label materialTypeLabel = new()
        {
            HorizontalTextAlignment = TextAlignment.End,
            Style = (Style)Resource("Style.Core.Label.Small"),
        };
        // The material type takes the top-right cell, right-aligned so it lines up with the price
        // line beneath it.
        Grid.SetColumn(materialTypeLabel, 3);
        materialTypeLabel.SetBinding(Label.TextProperty, new Binding("TypeOfMaterial.Material"));
        grid.Children.Add(materialTypeLabel);

        // The price line sits in the bottom-right cell under the material type and holds the unit
        // price followed by the package text.
        HorizontalStackLayout priceLayout = new();
        Grid.SetRow(priceLayout, 1);
        Grid.SetColumn(priceLayout, 3);

        Label unitPriceLabel = new()
        {
            Style = (Style)Resource("Style.Core.Label.Primary"),
        };
        unitPriceLabel.SetValue(Label.TextColorProperty, Resource("Green"));
        // The {0:C} format renders UnitPrice as currency in the current culture.
        unitPriceLabel.SetBinding(Label.TextProperty, new Binding(nameof(Material3d.UnitPrice), stringFormat: "{0:C}"));
        priceLayout.Children.Add(unitPriceLabel);

        Label packageLabel = new()
        {
            Style = (Style)Resource("Style.Core.Label.Default"),
        };
        packageLabel.SetBinding(Label.TextProperty, new Binding(nameof(Material3d.UnitPrice), stringFormat: "{0:C}"));

        Span packageSizeSpan = new();
        packageSizeSpan.SetBinding(Span.TextProperty, new Binding(nameof(Material3d.PackageSize)));
        Span unitSpan = new();
        unitSpan.SetBinding(Span.TextProperty, new Binding(nameof(Material3d.Unit)));
        // The three spans are joined with no separator, so a PackageSize of 1 and a Unit of kg
        // display as "/1kg".
        packageLabel.FormattedText = new FormattedString
        {
            Spans =
            {
                new Span { Text = "/" },
                packageSizeSpan,
                unitSpan,
            },
        };
        priceLayout.Children.Add(packageLabel);
        grid.Children.Add(priceLayout);

        // Each call creates a new control tree, so no two rows share an element instance.
        return grid;
    }
    #endregion
}
