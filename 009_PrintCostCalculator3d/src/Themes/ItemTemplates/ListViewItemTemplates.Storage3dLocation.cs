/*
 * Builds in code the row view for a list of storage locations. Each row is a three-column grid
 * holding a read-only checkbox that mirrors the row's selection, the location name, and an "items
 * / capacity" count. Styles are found by key in this dictionary first, then in the application's
 * resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;
#nullable disable
namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        object LoadDataTemplate()
        {
            // The checkbox column is a fixed 32 wide, the name column takes the remaining width,
            // and the count column sizes to its text.
            Grid grid = new Grid
            {
                StyleId = "Grid",
                Padding = new Thickness(16, 12),
                ColumnSpacing = 16,
                RowSpacing = 2,
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(32)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)),
            };

            SfCheckBox checkBox = new SfCheckBox
            {
                IsEnabled = false,
            };
            // The binding source is the nearest ancestor ListViewItem rather than the data object,
            // so the box follows the list's selection; the box is disabled, so a tap cannot change
            // it.
            checkBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
                "IsSelected",
                BindingMode.OneWay,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
            grid.Children.Add(checkBox);

            Label locationLabel = new Label
            {
                Style = (Style)GetStaticResource("Style.Core.Label.Default"),
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(locationLabel, 1);
            locationLabel.SetBinding(Label.TextProperty, new Binding("Location"));
            grid.Children.Add(locationLabel);

            Span countSpan = new Span();
            // If the bound object has 3 items and a capacity of 10, the label reads "3 / 10" with
            // the capacity in bold.
            countSpan.SetBinding(Span.TextProperty, new Binding("Items.Count"));
            Span separatorSpan = new Span
            {
                Text = " / ",
            };
            Span capacitySpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
            };
            capacitySpan.SetBinding(Span.TextProperty, new Binding("Capacity"));

            FormattedString formattedString = new FormattedString();
            formattedString.Spans.Add(countSpan);
            formattedString.Spans.Add(separatorSpan);
            formattedString.Spans.Add(capacitySpan);

            Label capacityLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetStaticResource("Style.Core.Label.Primary"),
                FormattedText = formattedString,
            };
            Grid.SetColumn(capacityLabel, 2);
            grid.Children.Add(capacityLabel);

            return grid;
        }

        object GetStaticResource(string key)
        {
            // A key defined both here and in the application resources resolves to this
            // dictionary's value.
            if (TryGetValue(key, out object value))
                return value;
            if (Application.Current?.Resources is ResourceDictionary appResources && appResources.TryGetValue(key, out value))
                return value;
            // A missing key throws instead of returning null, so the template fails as soon as it
            // is built.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
