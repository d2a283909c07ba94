/*
 * Builds, in code, a list row for an item-usage entry: a three-column, two-row Grid whose labels
 * bind to the row's data context. The left column stacks the item name over its SKU. The middle
 * column shows the note across both rows. The right column shows the quantity above a
 * price-per-package-size line. Styles and the price colour are looked up with
 * FindTemplateResource, so those keys must resolve when the template loads.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        /// <summary>
        /// Builds the list row for an item usage (name, SKU, note, quantity and package price per size).
        /// </summary>
        object LoadItem3dUsageTemplate()
        {
            Grid grid = new();
            // A name scope rooted at the grid lets the template resolve the element registered
            // under the name "Grid".
            NameScope nameScope = new();
            NameScope.SetNameScope(grid, nameScope);
            ((INameScope)nameScope).RegisterName("Grid", grid);
            // StyleId is only filled in when it is unset, so any value already present is kept.
            if (grid.StyleId == null)
            {
                grid.StyleId = "Grid";
            }
            grid.Padding = new Thickness(16d, 12d);
            grid.ColumnSpacing = 16d;
            grid.RowSpacing = 2d;
            // The star column takes the leftover width and the two auto columns size to their
            // content, so a long note or price narrows the name column.
            grid.ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto));
            grid.RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star));

            Label nameLabel = new();
            nameLabel.Style = (Style)FindTemplateResource("Style.Core.Label.Default");
            // Paths starting with "Item." read from the row's Item object, while "Quantity" reads
            // directly from the row object itself.
            nameLabel.SetBinding(Label.TextProperty, new Binding("Item.Name"));
            nameLabel.VerticalTextAlignment = TextAlignment.Center;
            grid.Children.Add(nameLabel);

            Label skuLabel = new();
            Grid.SetRow(skuLabel, 1);
            skuLabel.Style = (Style)FindTemplateResource("Style.Core.Label.Small");
            skuLabel.SetBinding(Label.TextProperty, new Binding("Item.SKU"));
            grid.Children.Add(skuLabel);

            Label noteLabel = new();
            Grid.SetColumn(noteLabel, 1);
            // Spanning both rows lets the note centre vertically against the whole row rather than
            // one line.
            Grid.SetRowSpan(noteLabel, 2);
            noteLabel.HorizontalTextAlignment = TextAlignment.End;
            noteLabel.Style = (Style)FindTemplateResource("Style.Core.Label.Small");
            noteLabel.SetBinding(Label.TextProperty, new Binding("Item.Note"));
            noteLabel.VerticalTextAlignment = TextAlignment.Center;
            grid.Children.Add(noteLabel);

            Label quantityLabel = new();
            Grid.SetColumn(quantityLabel, 2);
            quantityLabel.Style = (Style)FindTemplateResource("Style.Core.Label.Default");
            FormattedString quantityText = new();
            // The text is assembled from spans: the localized word, a literal ": ", then the bound
            // value, e.g. "Quantity: 3".
            quantityText.Spans.Add(new Span { Text = Strings.Quantity });
            quantityText.Spans.Add(new Span { Text = ": " });
            Span quantityValue = new();
            quantityValue.SetBinding(Span.TextProperty, new Binding("Quantity"));
            quantityText.Spans.Add(quantityValue);
            quantityLabel.FormattedText = quantityText;
            grid.Children.Add(quantityLabel);

            HorizontalStackLayout priceLayout = new();
            Grid.SetRow(priceLayout, 1);
            Grid.SetColumn(priceLayout, 2);

            Label priceLabel = new();
            priceLabel.Style = (Style)FindTemplateResource("Style.Core.Label.Primary");
            priceLabel.SetValue(Label.TextColorProperty, FindTemplateResource("Green"));
            // The {0:C} format renders the package price as currency under the current culture.
            priceLabel.SetBinding(Label.TextProperty, new Binding("Item.PackagePrice", stringFormat: "{0:C}"));
            priceLayout.Children.Add(priceLabel);

            Label packageSizeLabel = new();
            packageSizeLabel.Style = (Style)FindTemplateResource("Style.Core.Label.Default");
            FormattedString packageSizeText = new();
            // Placed after the price label, this reads as price per size, e.g. a currency amount
            // followed by "/1000".
            packageSizeText.Spans.Add(new Span { Text = "/" });
            Span packageSizeValue = new();
            packageSizeValue.SetBinding(Span.TextProperty, new Binding("Item.PackageSize"));
            packageSizeText.Spans.Add(packageSizeValue);
            packageSizeLabel.FormattedText = packageSizeText;
            priceLayout.Children.Add(packageSizeLabel);

            // The price line sits in row 1 of the right column, beneath the quantity.
            grid.Children.Add(priceLayout);
            return grid;
        }

    }
}
