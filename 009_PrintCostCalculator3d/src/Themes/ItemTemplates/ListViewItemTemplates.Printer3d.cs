/*
 * Builds the list item view for a 3D printer in code and returns it as the template's content. The
 * grid puts an icon across both rows on the left, the name above the manufacturer name in the
 * middle, and the type above the price on the right. Styles and a colour are looked up by key in
 * this dictionary first, then in the application's resources. Each label binds to a property of
 * the item's binding context.
 */
namespace PrintCostCalculator3d.Themes.ItemTemplates;

using global::Microsoft.Maui;
using global::Microsoft.Maui.Controls;
using global::Microsoft.Maui.Graphics;
using global::TelmeNia.Shared.FontIcons;

public partial class ListViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
{
    private object LoadPrinterItemTemplate()
    {
        // Returns null when neither dictionary holds the key, so the `as` casts below give null
        // rather than throwing.
        object FindResource(string key)
        {
            if (TryGetValue(key, out object value))
                return value;
            // The `== true` is needed because `?.` yields a nullable bool; with no current
            // application the test is simply false.
            if (Application.Current?.Resources.TryGetValue(key, out value) == true)
                return value;
            return null;
        }

        // Column 0 is fixed at 32 for the icon, column 1 takes the leftover width, and column 2
        // sizes to the wider of type and price.
        Grid grid = new()
        {
            StyleId = "Grid",
            Padding = new Thickness(16, 12),
            ColumnSpacing = 16,
            RowSpacing = 2,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(32)),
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
            Text = MaterialIcons.Printer3dNozzleOutline,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start,
            Style = FindResource("Style.Core.Label.Icon.MaterialDesign") as Style,
            FontSize = 12,
        };
        // Spanning both rows centres the icon against the name and manufacturer lines together.
        Grid.SetRowSpan(iconLabel, 2);
        grid.Children.Add(iconLabel);

        Label nameLabel = new()
        {
            Style = FindResource("Style.Core.Label.Default") as Style,
        };
        Grid.SetColumn(nameLabel, 1);
        nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
        grid.Children.Add(nameLabel);

        Label manufacturerLabel = new()
        {
            Style = FindResource("Style.Core.Label.Small") as Style,
        };
        Grid.SetRow(manufacturerLabel, 1);
        Grid.SetColumn(manufacturerLabel, 1);
        manufacturerLabel.SetBinding(Label.TextProperty, new Binding("Manufacturer.Name"));
        grid.Children.Add(manufacturerLabel);

        Label typeLabel = new()
        {
            Style = FindResource("Style.Core.Label.Small") as Style,
        };
        Grid.SetColumn(typeLabel, 2);
        typeLabel.SetBinding(Label.TextProperty, new Binding("Type"));
        grid.Children.Add(typeLabel);

        // A locally set TextColor takes precedence over any colour the style sets, so the price
        // stays green.
        Label priceLabel = new()
        {
            TextColor = FindResource("Green") as Color,
            Style = FindResource("Style.Core.Label.Primary") as Style,
        };
        Grid.SetRow(priceLabel, 1);
        Grid.SetColumn(priceLabel, 2);
        // The "C" format uses the current culture, so 1234.5 shows as "$1,234.50" under en-US.
        priceLabel.SetBinding(Label.TextProperty, new Binding("Price", stringFormat: "{0:C}"));
        grid.Children.Add(priceLabel);

        return grid;
    }
}
