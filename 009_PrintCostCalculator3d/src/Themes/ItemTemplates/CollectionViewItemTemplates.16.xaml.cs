/*
 * Builds, in code, the item template that lays out one calculation entry in a collection view.
 * Each time the template's factory runs, it creates a new two-column grid whose controls bind to
 * the item's binding context. The grid shows the name and creation time on top, then read-only
 * option flags, an optional customer block, printer and material lists, and the totals in the last
 * row. The bindings resolve by property name against Calculation3d and Calculation3dEnhanced
 * members, so renaming those properties changes what is shown.
 */
using TelmeNia.Print3d.SQLite;
using CommunityToolkit.Maui.Converters;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

/// <summary>
/// Defines the XAML resources and data templates used for MAUI <see cref="CollectionView"/> items.
/// Provides item templates for calculation entries, printers, materials, and customers using pre-defined
/// styles and Syncfusion controls.
/// </summary>
public partial class CollectionViewItemTemplates : ResourceDictionary
{
    /// <summary>
    /// Creates the item template for a <see cref="Calculation3dEnhanced"/> entry.
    /// </summary>
    internal static DataTemplate CreateCalculationItemTemplate() => new(() =>
    {
        // Column 0 stretches over the remaining width and column 1 sizes to its content; the six
        // auto rows hold the blocks in order, and row 5 is shared by the quantity and the total.
        Grid grid = new()
        {
            Padding = 8,
            ColumnSpacing = 8,
            RowSpacing = 4,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
            },
        };

        Label name = new() { FontAttributes = FontAttributes.Bold };
        name.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3d.Name)));
        grid.Add(name, 0, 0);

        Label created = new();
        // The "{0:g}" format gives the short date plus the short time in the current culture,
        // placed in the auto-sized column beside the name.
        created.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3d.Created), stringFormat: "{0:g}"));
        grid.Add(created, 1, 0);

        HorizontalStackLayout options = new() { Spacing = 4 };
        // Disabled so each box only displays its flag and cannot be toggled; the order is energy
        // cost, procedure additions, enhanced margin.
        CheckBox energyCost = new() { IsEnabled = false };
        energyCost.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(Calculation3d.ApplyEnergyCost)));
        options.Add(energyCost);
        CheckBox procedureAdditions = new() { IsEnabled = false };
        procedureAdditions.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(Calculation3d.ApplyProcedureSpecificAdditions)));
        options.Add(procedureAdditions);
        CheckBox enhancedMargin = new() { IsEnabled = false };
        enhancedMargin.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(Calculation3d.ApplyEnhancedMarginSettings)));
        options.Add(enhancedMargin);
        grid.Add(options, 0, 1);

        VerticalStackLayout customer = new();
        // IsNotNullConverter hides the whole customer block when Customer is null, so its empty
        // labels take no space.
        customer.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(Calculation3d.Customer), converter: new IsNotNullConverter()));
        Label customerName = new();
        customerName.SetBinding(Label.TextProperty, new Binding("Customer.Name"));
        customer.Add(customerName);
        Label street = new();
        // String paths like this are not checked by the compiler, and each one reads only the
        // first entry of Addresses.
        street.SetBinding(Label.TextProperty, new Binding("Customer.Addresses[0].Street"));
        customer.Add(street);
        HorizontalStackLayout zipCity = new() { Spacing = 4 };
        Label zip = new();
        zip.SetBinding(Label.TextProperty, new Binding("Customer.Addresses[0].Zip"));
        zipCity.Add(zip);
        Label city = new();
        city.SetBinding(Label.TextProperty, new Binding("Customer.Addresses[0].City"));
        zipCity.Add(city);
        customer.Add(zipCity);
        grid.Add(customer, 0, 2);

        HorizontalStackLayout printers = new() { Spacing = 4 };
        // Binding ItemsSource turns the stack into a bindable layout that renders one child per
        // entry in AvailablePrinters.
        printers.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(Calculation3dEnhanced.AvailablePrinters)));
        grid.Add(printers, 0, 3);

        HorizontalStackLayout materials = new() { Spacing = 4 };
        materials.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(Calculation3dEnhanced.AvailableMaterials)));
        grid.Add(materials, 0, 4);

        Label totalCosts = new() { FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.End };
        // "{0:C2}" formats the total as currency with two decimals in the current culture; it is
        // right-aligned in column 1 of the last row.
        totalCosts.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3d.TotalCosts), stringFormat: "{0:C2}"));
        grid.Add(totalCosts, 1, 5);

        Label totalQuantity = new();
        // OneWay means changes flow only from the item to the label, never back.
        totalQuantity.SetBinding(Label.TextProperty, new Binding(nameof(Calculation3d.TotalQuantity), BindingMode.OneWay));
        grid.Add(totalQuantity, 0, 5);

        return grid;
    });
}
