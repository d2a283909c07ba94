/*
 * Builds in code the visual tree for one list item that shows a stored material: an icon, a
 * caption with the bound amount and unit, and a circle coloured from the material's colour code.
 * Every style and converter it uses is fetched through GetStaticResource, which checks this
 * dictionary, then the application resources, and throws if neither has the key. The bindings
 * resolve against the binding context the list gives each item, which must expose Amount,
 * Material.Unit and Material.ColorCode.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Resources.Localization;
using System.Collections.Generic;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        /// <summary>
        /// Each call creates a new grid with its own children and bindings, so no element is shared
        /// between list items.
        /// </summary>
        private object LoadStorageItemDataTemplate()
        {
            // The icon and colour circle columns size to their content, and the middle amount
            // column takes the remaining width.
            Grid grid = new()
            {
                StyleId = "Grid",
                Padding = new Thickness(8d, 6d),
                ColumnSpacing = 8d,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                },
            };

            Label iconLabel = new()
            {
                Text = MaterialIcons.Package,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)GetStaticResource("Style.Core.Label.Icon.MaterialDesign"),
                FontSize = 12d,
            };
            // With no column set, the icon stays in column 0.
            grid.Children.Add(iconLabel);

            Span amountSpan = new();
            amountSpan.SetBinding(Span.TextProperty, new Binding("Amount"));
            amountSpan.FontAttributes = FontAttributes.Bold;

            Span unitSpan = new();
            unitSpan.SetBinding(Span.TextProperty, new Binding("Material.Unit"));

            // With Amount 5 and Unit "kg", this shows the caption and colon, then a line break
            // from the CR/LF span, then "5 kg" with 5 in bold.
            Label amountLabel = new()
            {
                Margin = new Thickness(4d, 8d),
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetStaticResource("Style.Core.Label.Default"),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = Strings.InStorage },
                        new Span { Text = ": " },
                        new Span { Text = "\r\n" },
                        amountSpan,
                        new Span { Text = " " },
                        unitSpan,
                    },
                },
            };
            Grid.SetColumn(amountLabel, 1);
            grid.Children.Add(amountLabel);

            Border colorBorder = new()
            {
                HorizontalOptions = LayoutOptions.Center,
            };
            Grid.SetColumn(colorBorder, 2);
            // The converter turns the ColorCode string into the background.
            colorBorder.SetBinding(VisualElement.BackgroundProperty, new Binding(
                "Material.ColorCode",
                converter: (IValueConverter)GetStaticResource("StringToColorConverter")));
            colorBorder.Style = (Style)GetStaticResource("Style.Core.Border.Circle");
            colorBorder.Margin = new Thickness(2d);
            grid.Children.Add(colorBorder);

            return grid;
        }

        private object GetStaticResource(string key)
        {
            if (TryGetValue(key, out object value))
                return value;
            // When there is no current application, the null-conditional comparison is false and
            // control falls through to the throw.
            if (Application.Current?.Resources.TryGetValue(key, out value) == true)
                return value;
            // A missing key fails while the template is being built, and the message names that
            // key.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
