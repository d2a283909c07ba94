/*
 * Supplies a list-row template built in code for a resource dictionary. Each time the template is
 * used, it creates a new grid holding a disabled checkbox that follows the enclosing list item's
 * selection, plus a label showing the row item's Name. Each grid gets its own name scope. The
 * label's style is read from this dictionary's resources when that key is present.
 */
#pragma warning disable CS9057 // The analyzer assembly reference could not be resolved
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Syncfusion.Maui.Buttons;

[assembly: global::Microsoft.Maui.Controls.Xaml.XamlResourceIdAttribute("PrintCostCalculator3d.Themes.ItemTemplates.ListViewItemTemplates.xaml", "Themes/ItemTemplates/ListViewItemTemplates.xaml", typeof(global::PrintCostCalculator3d.Themes.ItemTemplates.ListViewItemTemplates))]

namespace PrintCostCalculator3d.Themes.ItemTemplates {
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Themes\\ItemTemplates\\ListViewItemTemplates.xaml")]
    [global::WinRT.WinRTRuntimeClassNameAttribute("Windows.Foundation.Collections.IMap`2<String, Object>")]
    [global::WinRT.WinRTExposedTypeAttribute(typeof(global::WinRT.PrintCostCalculator3dVtableClasses.PrintCostCalculator3d_Themes_DefaultThemeWinRTTypeDetails))]
    public partial class ListViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary {

        // Row for a storage entry: a read-only checkbox mirroring the row selection and the storage name.
        DataTemplate CreateStorageSelectionTemplate() => new DataTemplate(() =>
        {
            Grid grid = new()
            {
                Padding = new Thickness(16d, 12d),
                ColumnSpacing = 16d,
                RowSpacing = 2d,
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(32d)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                },
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Star),
                },
            };
            // A new scope per row means the name "Grid" is registered once in each row's grid, so
            // rows do not clash over it.
            NameScope scope = new();
            NameScope.SetNameScope(grid, scope);
            ((INameScope)scope).RegisterName("Grid", grid);
            // StyleId is set only when it is empty, so it matches the registered name without
            // overwriting an existing value.
            if (grid.StyleId == null)
                grid.StyleId = "Grid";

            SfCheckBox checkBox = new() { IsEnabled = false };
            Grid.SetRowSpan(checkBox, 2);
            // FindAncestor with level 1 takes the nearest ListViewItem above the checkbox. Because
            // the box is disabled, the user cannot toggle it, so in practice the value only flows
            // from the item into the box.
            checkBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
                nameof(global::Syncfusion.Maui.ListView.ListViewItem.IsSelected),
                BindingMode.TwoWay,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(global::Syncfusion.Maui.ListView.ListViewItem), 1)));
            grid.Children.Add(checkBox);

            Label label = new();
            Grid.SetColumn(label, 1);
            // A missing key leaves the default style in place; a value that is not a Style makes
            // the as cast assign null.
            if (TryGetValue("Style.Core.Label.Default", out object style))
                label.Style = style as Style;
            // The path resolves against the row's binding context, so each bound item needs a Name
            // property for text to appear.
            label.SetBinding(Label.TextProperty, new Binding(nameof(global::TelmeNia.Print3d.SQLite.Storage3d.Name)));
            label.VerticalTextAlignment = TextAlignment.Center;
            grid.Children.Add(label);

            return grid;
        });
    }
}
#pragma warning restore CS9057 // The analyzer assembly reference could not be resolved
