/*
 * Builds one list row for a ProcedureAddition entirely in code and returns it as the template's
 * root view. The row is a four-column, two-row Grid. It holds a read-only checkbox that mirrors
 * the row's selection, the name and description, a help icon with a tooltip, the target amount
 * with its family, and an "active" switch. Styles and colours are fetched by key from the
 * application resources through FindResource. Bindings use only a path, so they resolve against
 * whatever BindingContext the list gives the row. Each call creates a new tree, so no controls are
 * shared between rows.
 */
using TelmeNia.Print3d.SQLite;
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    private sealed partial class ProcedureAdditionItemTemplate
    {
        internal object LoadDataTemplate()
        {
            // Columns are 32 for the checkbox, star for the text, auto for the icon and price, and
            // 64 for the switch. The two star rows split the height equally.
            var Grid_IControlReference0 = new Grid
            {
                StyleId = "Grid",
                Padding = new Thickness(16d, 12d),
                ColumnSpacing = 16d,
                RowSpacing = 2d,
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(32d)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(new GridLength(64d))),
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star)),
            };

            // Disabled controls take no input, so the checked state comes only from the nearest
            // ancestor ListViewItem's IsSelected (FindAncestor, level 1).
            var SfCheckBox_IControlReference0 = new SfCheckBox { IsEnabled = false };
            // Spanning both rows keeps the checkbox beside the name and the description lines
            // alike.
            Grid.SetRowSpan(SfCheckBox_IControlReference0, 2);
            SfCheckBox_IControlReference0.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
                nameof(ListViewItem.IsSelected),
                BindingMode.TwoWay,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
            Grid_IControlReference0.Children.Add(SfCheckBox_IControlReference0);

            var Label_IControlReference0 = new Label();
            Grid.SetColumn(Label_IControlReference0, 1);
            // If the key is missing or there is no current Application, FindResource yields null,
            // and the Style is set to null.
            Label_IControlReference0.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
            Label_IControlReference0.SetBinding(Label.TextProperty, nameof(ProcedureAddition.Name));
            Label_IControlReference0.VerticalTextAlignment = TextAlignment.Center;
            Grid_IControlReference0.Children.Add(Label_IControlReference0);

            var Label_IControlReference1 = new Label();
            Grid.SetRow(Label_IControlReference1, 1);
            Grid.SetColumn(Label_IControlReference1, 1);
            Label_IControlReference1.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
            Label_IControlReference1.SetBinding(Label.TextProperty, nameof(ProcedureAddition.Description));
            Grid_IControlReference0.Children.Add(Label_IControlReference1);

            var Label_IControlReference2 = new Label { Margin = new Thickness(0d) };
            Grid.SetColumn(Label_IControlReference2, 2);
            Label_IControlReference2.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Icon"));
            // The glyph is fixed. Only the tooltip text varies per item.
            Label_IControlReference2.Text = SyncfusionIcons.Help;
            Label_IControlReference2.SetBinding(ToolTipProperties.TextProperty, nameof(ProcedureAddition.ToolTip));
            Grid_IControlReference0.Children.Add(Label_IControlReference2);

            // The stack sits under the help icon in row 1 of the auto column, so that column is as
            // wide as the wider of the two.
            var HorizontalStackLayout_IControlReference0 = new HorizontalStackLayout();
            Grid.SetRow(HorizontalStackLayout_IControlReference0, 1);
            Grid.SetColumn(HorizontalStackLayout_IControlReference0, 2);

            var Label_IControlReference3 = new Label();
            Label_IControlReference3.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Primary"));
            Label_IControlReference3.SetValue(Label.TextColorProperty, FindResource("Green"));
            // "{0:C}" formats with the current culture's currency pattern. For example, 12.5 shows
            // as "$12.50" under en-US.
            Label_IControlReference3.SetBinding(Label.TextProperty, new Binding(nameof(ProcedureAddition.Target), stringFormat: "{0:C}"));
            HorizontalStackLayout_IControlReference0.Children.Add(Label_IControlReference3);

            var Label_IControlReference4 = new Label();
            Label_IControlReference4.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Default"));
            // The three spans render as " (X)", where X is the bound TargetFamily. Only the middle
            // span is bound.
            var Span_IControlReference0 = new Span { Text = " (" };
            var Span_IControlReference1 = new Span();
            Span_IControlReference1.SetBinding(Span.TextProperty, nameof(ProcedureAddition.TargetFamily));
            var Span_IControlReference2 = new Span { Text = ")" };
            var FormattedString_IControlReference0 = new FormattedString
            {
                Spans = { Span_IControlReference0, Span_IControlReference1, Span_IControlReference2 },
            };
            Label_IControlReference4.FormattedText = FormattedString_IControlReference0;
            HorizontalStackLayout_IControlReference0.Children.Add(Label_IControlReference4);
            Grid_IControlReference0.Children.Add(HorizontalStackLayout_IControlReference0);

            // The last column stacks the "Active" caption above the switch across both rows.
            var VerticalStackLayout_IControlReference0 = new VerticalStackLayout();
            Grid.SetColumn(VerticalStackLayout_IControlReference0, 3);
            Grid.SetRowSpan(VerticalStackLayout_IControlReference0, 2);

            var Label_IControlReference5 = new Label { Margin = new Thickness(4d, 2d) };
            Label_IControlReference5.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Label.Small"));
            Label_IControlReference5.Text = Strings.Active;
            Label_IControlReference5.VerticalTextAlignment = TextAlignment.Center;
            VerticalStackLayout_IControlReference0.Children.Add(Label_IControlReference5);

            var Switch_IControlReference0 = new Switch { Margin = new Thickness(4d, 2d) };
            // Switch.IsToggled binds two-way by default, so flipping the switch writes back to the
            // item's Enabled.
            Switch_IControlReference0.SetBinding(Switch.IsToggledProperty, nameof(ProcedureAddition.Enabled));
            VerticalStackLayout_IControlReference0.Children.Add(Switch_IControlReference0);
            Grid_IControlReference0.Children.Add(VerticalStackLayout_IControlReference0);

            return Grid_IControlReference0;
        }

        /// <summary>
        /// Returns null rather than throwing when Application.Current is null or the key is absent.
        /// Callers then set that property to null.
        /// </summary>
        private static object? FindResource(string key) =>
            Application.Current?.Resources.TryGetValue(key, out var value) == true ? value : null;
    }
}
