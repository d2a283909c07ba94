/*
 * Builds one list row in code: a four-column, two-row grid whose children bind to an Item3dUsage
 * row context, showing the item's name and SKU, its note, the usage quantity, and the item's
 * package price per package size. A disabled checkbox mirrors the selection state of the enclosing
 * ListViewItem. Each call builds a new element tree with its own name scope. Styles and colors
 * come from FindResource, which checks the root field before application-wide resources.
 */
using TelmeNia.Print3d.SQLite;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    private sealed partial class Item3dUsageTemplate
    {
        internal object LoadDataTemplate()
        {
            // Column 0 is fixed at 32 units for the checkbox. The star column 1 takes the
            // remaining width, while the Auto columns 2 and 3 size to their content. The two star
            // rows split the height equally.
            var grid = new Grid
            {
                Padding = new Thickness(16d, 12d),
                ColumnSpacing = 16d,
                RowSpacing = 2d,
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(32d)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)),
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star)),
            };
            // Each call attaches a fresh scope, so the "Grid" name registered below stays within
            // this row and is not shared between rows built from the template.
            var nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            ((INameScope)nameScope).RegisterName("Grid", grid);
            // StyleId gets the registered name only when it is empty, so any existing value is
            // kept.
            if (grid.StyleId == null)
            {
                grid.StyleId = "Grid";
            }

            // Selection state of the surrounding list view item
            var selectionCheckBox = new SfCheckBox { IsEnabled = false };
            // Spanning both rows keeps the checkbox beside both lines of text.
            Grid.SetRowSpan(selectionCheckBox, 2);
            // The binding is OneWay from the first ListViewItem ancestor, so selection flows into
            // the box only; being disabled, the box cannot be toggled by the user.
            selectionCheckBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
                "IsSelected",
                BindingMode.OneWay,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
            grid.Children.Add(selectionCheckBox);

            var nameLabel = new Label();
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
            // The path "Item.Name" is resolved against the row's binding context. nameof ties only
            // the first segment to Item3dUsage.Item; the ".Name" segment is a plain string.
            nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(Item3dUsage.Item) + ".Name"));
            nameLabel.VerticalTextAlignment = TextAlignment.Center;
            grid.Children.Add(nameLabel);

            var skuLabel = new Label();
            Grid.SetRow(skuLabel, 1);
            Grid.SetColumn(skuLabel, 1);
            skuLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
            skuLabel.SetBinding(Label.TextProperty, new Binding(nameof(Item3dUsage.Item) + ".SKU"));
            grid.Children.Add(skuLabel);

            var noteLabel = new Label();
            Grid.SetColumn(noteLabel, 2);
            Grid.SetRowSpan(noteLabel, 2);
            noteLabel.HorizontalTextAlignment = TextAlignment.End;
            noteLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
            noteLabel.SetBinding(Label.TextProperty, new Binding(nameof(Item3dUsage.Item) + ".Note"));
            noteLabel.VerticalTextAlignment = TextAlignment.Center;
            grid.Children.Add(noteLabel);

            var quantityLabel = new Label();
            Grid.SetColumn(quantityLabel, 3);
            quantityLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
            // Only the last span is bound, so the localized caption and separator stay fixed while
            // the quantity updates.
            var quantityText = new FormattedString();
            quantityText.Spans.Add(new Span { Text = Strings.Quantity });
            quantityText.Spans.Add(new Span { Text = ": " });
            var quantityValueSpan = new Span();
            quantityValueSpan.SetBinding(Span.TextProperty, new Binding(nameof(Item3dUsage.Quantity)));
            quantityText.Spans.Add(quantityValueSpan);
            quantityLabel.FormattedText = quantityText;
            grid.Children.Add(quantityLabel);

            var packageLayout = new HorizontalStackLayout();
            Grid.SetRow(packageLayout, 1);
            Grid.SetColumn(packageLayout, 3);

            var priceLabel = new Label();
            priceLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Primary"));
            priceLabel.SetValue(Label.TextColorProperty, FindResource("Green"));
            // {0:C} formats with the current culture's currency. For example, under en-US a price
            // of 25 and a size of 1000 render as "$25.00/1000".
            priceLabel.SetBinding(Label.TextProperty, new Binding(nameof(Item3dUsage.Item) + ".PackagePrice", stringFormat: "{0:C}"));
            packageLayout.Children.Add(priceLabel);

            var packageSizeLabel = new Label();
            packageSizeLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
            var packageSizeText = new FormattedString();
            packageSizeText.Spans.Add(new Span { Text = "/" });
            var packageSizeSpan = new Span();
            packageSizeSpan.SetBinding(Span.TextProperty, new Binding(nameof(Item3dUsage.Item) + ".PackageSize"));
            packageSizeText.Spans.Add(packageSizeSpan);
            packageSizeLabel.FormattedText = packageSizeText;
            packageLayout.Children.Add(packageSizeLabel);

            grid.Children.Add(packageLayout);
            // The grid is returned as object, the form a DataTemplate factory delegate produces.
            return grid;
        }

        private object FindResource(string key)
        {
            // A key found in root takes precedence over the same key in application resources. The
            // code falls back to application resources when root is null or lacks the key, and
            // returns null when there is no current application.
            if (root != null && root.TryGetValue(key, out object value))
            {
                return value;
            }
            return Application.Current?.Resources[key];
        }
    }
}
