/*
 * Registers in this resource dictionary a list item template that lays out a calculation chart
 * item's name, value, file name and attribute fields as labels in a two-row grid.
 */
using TelmeNia.Print3d.Core.Utilities;
using Microsoft.Maui.Controls;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary {
    /// <summary>
    /// Adds the list view item template for calculation chart items.
    /// </summary>
    void AddAttributeItemsListViewItemTemplate() {
        // The factory lambda runs for each item the template is applied to, so every row gets its
        // own grid and labels instead of sharing controls.
        DataTemplate template = new(() => {
            Grid grid = new() {
                ColumnDefinitions = {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                },
                RowDefinitions = {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                },
            };

            Label name = new();
            name.SetBinding(Label.TextProperty, static (Calculation3dChartItem item) => item.Name);
            grid.Add(name, 0, 0);
            // Spanning two columns lets the name use both the auto and star columns, leaving only
            // the right auto column for the value.
            Grid.SetColumnSpan(name, 2);

            Label value = new() {
                HorizontalTextAlignment = TextAlignment.End,
            };
            value.SetBinding(Label.TextProperty, static (Calculation3dChartItem item) => item.Value);
            // The value sits top right, above the attribute item, with its text aligned to the
            // end.
            grid.Add(value, 2, 0);

            Label fileName = new();
            fileName.SetBinding(Label.TextProperty, static (Calculation3dChartItem item) => item.FileName);
            grid.Add(fileName, 0, 1);

            Label attributeType = new();
            attributeType.SetBinding(Label.TextProperty, static (Calculation3dChartItem item) => item.AttributeType);
            grid.Add(attributeType, 1, 1);

            Label attributeItem = new();
            attributeItem.SetBinding(Label.TextProperty, static (Calculation3dChartItem item) => item.AttributeItem);
            grid.Add(attributeItem, 2, 1);

            return grid;
        });
        // Lookups of this template must use exactly this key string.
        Add("AttributeItemsListViewItemTemplate", template);
    }
}
