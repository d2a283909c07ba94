/*
 * Builds a MAUI list-row template, in code, for choosing a 3D printer. Each row shows a disabled
 * check box that mirrors the row's selection, the printer's name and manufacturer name, its type,
 * and its price as currency. Styles and colors are looked up first in this dictionary, then in the
 * application's resources.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using ValueConverters = SharedNetCoreLibrary.Converters;
using System;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;
using TelmeNia.Print3d.Core.Enums;
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ListViewItemTemplates : ResourceDictionary
{

    public ListViewItemTemplates()
    {
        InitializeComponent();

    }

    /// <summary>
    /// Every read of this property returns a new DataTemplate, and its factory builds a fresh
    /// two-row, three-column grid for each item the list creates.
    /// </summary>
    public DataTemplate Printer3dSelectionItemTemplate => new(() =>
    {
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

        SfCheckBox selectedCheckBox = new() { IsEnabled = false };
        Grid.SetRowSpan(selectedCheckBox, 2);
        // Because the box is disabled, the user cannot toggle it directly. IsChecked is bound to
        // IsSelected on the nearest ancestor ListViewItem, so the box follows the list's own
        // selection state.
        selectedCheckBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
            "IsSelected",
            BindingMode.TwoWay,
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
        grid.Children.Add(selectedCheckBox);

        // If the key is missing, FindResource returns null and the `as Style` cast leaves the
        // label's style unset.
        Label nameLabel = new() { Style = FindResource("Style.Core.Label.Default") as Style };
        Grid.SetColumn(nameLabel, 1);
        nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
        grid.Children.Add(nameLabel);

        Label manufacturerLabel = new() { Style = FindResource("Style.Core.Label.Small") as Style };
        Grid.SetRow(manufacturerLabel, 1);
        Grid.SetColumn(manufacturerLabel, 1);
        manufacturerLabel.SetBinding(Label.TextProperty, new Binding("Manufacturer.Name"));
        grid.Children.Add(manufacturerLabel);

        Label typeLabel = new() { Style = FindResource("Style.Core.Label.Small") as Style };
        Grid.SetColumn(typeLabel, 2);
        typeLabel.SetBinding(Label.TextProperty, new Binding("Type"));
        grid.Children.Add(typeLabel);

        Label priceLabel = new()
        {
            TextColor = FindResource("Green") as Color,
            Style = FindResource("Style.Core.Label.Primary") as Style,
        };
        Grid.SetRow(priceLabel, 1);
        Grid.SetColumn(priceLabel, 2);
        // "{0:C}" formats the price as currency for the current culture; for example, 249.5
        // becomes "$249.50" under en-US.
        priceLabel.SetBinding(Label.TextProperty, new Binding("Price", stringFormat: "{0:C}"));
        grid.Children.Add(priceLabel);

        return grid;
    });

    /// <summary>
    /// Keys in this dictionary win over application-level keys. The method returns null when
    /// neither has the key or when there is no current application.
    /// </summary>
    object? FindResource(string key)
    {
        if (TryGetValue(key, out object? value)) return value;
        if (Application.Current?.Resources.TryGetValue(key, out value) == true) return value;
        return null;
    }
}
