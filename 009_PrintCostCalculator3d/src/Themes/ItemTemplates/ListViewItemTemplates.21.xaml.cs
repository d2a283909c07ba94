/*
 * Builds a list item template that shows a 3D printer as an icon followed by its name and slug,
 * such as "Shop A (shop-a)". FindStyle looks up the styles for both labels, first in this
 * dictionary and then in the application's resources.
 */
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        /// <summary>
        /// The factory runs for each item it creates, so every item gets its own grid, labels and
        /// spans, and the bindings resolve against that item's IPrinter3d binding context.
        /// </summary>
        DataTemplate CreatePrinterItemTemplate() => new DataTemplate(() =>
        {
            Grid grid = new Grid
            {
                StyleId = "Grid",
                Padding = new Thickness(8d, 6d),
                ColumnSpacing = 8d,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                },
            };

            Label icon = new Label
            {
                Text = MaterialIcons.Printer3dNozzleOutline,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = FindStyle("Style.Core.Label.Icon.MaterialDesign"),
                FontSize = 12d,
            };
            // The icon is not given a column, so it stays in column 0, which is the Auto column
            // sized to its width.
            grid.Children.Add(icon);

            Span nameSpan = new Span();
            nameSpan.SetBinding(Span.TextProperty, static (IPrinter3d printer) => printer.Name);
            Span slugSpan = new Span();
            // Each bound span updates on its own, so the name and slug can change without the
            // literal parentheses being rebuilt.
            slugSpan.SetBinding(Span.TextProperty, static (IPrinter3d printer) => printer.Slug);

            FormattedString formatted = new FormattedString();
            formatted.Spans.Add(nameSpan);
            formatted.Spans.Add(new Span { Text = " (" });
            formatted.Spans.Add(slugSpan);
            formatted.Spans.Add(new Span { Text = ")" });

            Label title = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = FindStyle("Style.Core.Label.Default"),
                FormattedText = formatted,
            };
            // Column 1 is the star column, so the title takes the width left after the icon.
            Grid.SetColumn(title, 1);
            grid.Children.Add(title);

            return grid;
        });

        Style FindStyle(string key)
        {
            // Keys in this dictionary are found first, so they win over application-level entries
            // with the same key.
            if (TryGetValue(key, out object value))
            {
                // If the key holds something that is not a Style, this returns null and does not
                // go on to the application's resources.
                return value as Style;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            return null;
        }
    }
}
