/*
 * Builds, in code, the visual tree for one chart-item row in a list: a grid with a chart icon, a
 * horizontally scrollable name, a "file name: value" line, two green badges for attribute type and
 * item, and a currency-formatted value. Every text binding uses a path that nameof takes from
 * Calculation3dChartItem, so each path resolves against the row's binding context. Styles and the
 * badge color are looked up by key in the application resources as the tree is built.
 */
using TelmeNia.Print3d.Core.Utilities;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d.Themes.ItemTemplates {
public partial class ListViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary {
    private sealed partial class CalculationChartItemTemplate {
        /// <summary>
        /// Each call creates a fresh, unshared set of controls and returns the root grid, so the
        /// method can serve as a per-row factory.
        /// </summary>
        internal object LoadDataTemplate() {
            // Yields null when there is no current application or the key is missing, so a missing
            // key never throws here.
            static object FindResource(string key) =>
                Application.Current?.Resources.TryGetValue(key, out object value) == true ? value : null;

            Grid grid = new Grid();
            // The name scope lets name lookups inside this row find the root grid under "Grid";
            // StyleId is set to the same name.
            NameScope nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            ((INameScope)nameScope).RegisterName("Grid", grid);
            if (grid.StyleId == null) {
                grid.StyleId = "Grid";
            }
            grid.Padding = new Thickness(16d, 12d);
            grid.ColumnSpacing = 16d;
            grid.RowSpacing = 2d;
            // Column 0 is a fixed 36-unit icon slot, column 1 takes the remaining width for the
            // name and file name, and columns 2 and 3 size to their content.
            grid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition[] {
                new ColumnDefinition(new GridLength(36d)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)});
            grid.RowDefinitions = new RowDefinitionCollection(new RowDefinition[] {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)});

            Label iconLabel = new Label();
            // The icon spans both rows, so it stays vertically centred beside the two text lines.
            Grid.SetRowSpan(iconLabel, 2);
            iconLabel.Margin = new Thickness(3.5d, 1.5d, 0d, 0d);
            iconLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.IconPrimary.MaterialDesign"));
            iconLabel.Text = MaterialIcons.ChartBoxOutline;
            iconLabel.VerticalTextAlignment = TextAlignment.Center;
            grid.Children.Add(iconLabel);

            // Horizontal scrolling with no scroll bars, together with NoWrap, lets a long name
            // scroll sideways instead of wrapping or widening the row.
            ScrollView nameScrollView = new ScrollView();
            Grid.SetColumn(nameScrollView, 1);
            nameScrollView.Orientation = ScrollOrientation.Horizontal;
            nameScrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
            nameScrollView.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            Label nameLabel = new Label();
            nameLabel.LineBreakMode = LineBreakMode.NoWrap;
            nameLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
            nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3dChartItem.Name)));
            nameLabel.VerticalTextAlignment = TextAlignment.Center;
            nameScrollView.Content = nameLabel;
            grid.Children.Add(nameScrollView);

            Label fileNameLabel = new Label();
            Grid.SetColumn(fileNameLabel, 1);
            Grid.SetRow(fileNameLabel, 1);
            fileNameLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
            // The line is the localized caption, a literal ": " and a bound span, so only the file
            // name itself changes per item.
            FormattedString fileNameText = new FormattedString();
            fileNameText.Spans.Add(new Span { Text = Strings.FileName });
            fileNameText.Spans.Add(new Span { Text = ": " });
            Span fileNameSpan = new Span();
            // The span has no binding context of its own and is expected to take the row's item
            // through the label that owns it.
            fileNameSpan.SetBinding(Span.TextProperty, new Binding(nameof(Calculation3dChartItem.FileName)));
            fileNameText.Spans.Add(fileNameSpan);
            fileNameLabel.FormattedText = fileNameText;
            grid.Children.Add(fileNameLabel);

            // Placed in row 1 across columns 2 and 3, so the badges sit under the value rather
            // than under the name.
            Grid attributeGrid = new Grid();
            Grid.SetRow(attributeGrid, 1);
            Grid.SetColumn(attributeGrid, 2);
            Grid.SetColumnSpan(attributeGrid, 2);
            // The star column absorbs spare width, which pushes the two auto-sized badges to the
            // right edge.
            attributeGrid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition[] {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)});

            Border attributeTypeBorder = new Border();
            attributeTypeBorder.Margin = new Thickness(8d, 2d);
            Grid.SetColumn(attributeTypeBorder, 1);
            attributeTypeBorder.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Border.PanelCardView"));
            attributeTypeBorder.SetValue(VisualElement.BackgroundProperty, FindResource("Green"));
            Label attributeTypeLabel = new Label();
            attributeTypeLabel.Margin = new Thickness(20d, 8d);
            attributeTypeLabel.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3dChartItem.AttributeType)));
            attributeTypeLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.VerySmall"));
            attributeTypeBorder.Content = attributeTypeLabel;
            attributeGrid.Children.Add(attributeTypeBorder);

            Border attributeItemBorder = new Border();
            attributeItemBorder.Margin = new Thickness(8d, 2d);
            Grid.SetColumn(attributeItemBorder, 2);
            attributeItemBorder.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Border.PanelCardView"));
            attributeItemBorder.SetValue(VisualElement.BackgroundProperty, FindResource("Green"));
            Label attributeItemLabel = new Label();
            attributeItemLabel.Margin = new Thickness(20d, 8d);
            attributeItemLabel.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3dChartItem.AttributeItem)));
            attributeItemLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.VerySmall"));
            attributeItemBorder.Content = attributeItemLabel;
            attributeGrid.Children.Add(attributeItemBorder);
            grid.Children.Add(attributeGrid);

            Label valueLabel = new Label();
            // The value sits in row 0 of the last column, at the same height as the name.
            Grid.SetColumn(valueLabel, 3);
            valueLabel.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Primary"));
            valueLabel.LineBreakMode = LineBreakMode.NoWrap;
            // C3 formats as currency with three decimals in the current culture, for example 1.5
            // shows as 1.500 with that culture's currency symbol.
            valueLabel.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3dChartItem.Value), stringFormat: "{0:C3}"));
            valueLabel.HorizontalTextAlignment = TextAlignment.Start;
            valueLabel.VerticalTextAlignment = TextAlignment.Center;
            grid.Children.Add(valueLabel);
            return grid;
        }
    }
}
}
