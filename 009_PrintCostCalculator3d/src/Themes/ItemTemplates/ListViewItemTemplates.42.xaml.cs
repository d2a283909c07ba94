/*
 * Builds in code a customer row template and stores it in this dictionary under a key, next to the
 * markup resources, so list views can look it up by that key.
 */
using TelmeNia.Print3d.SQLite;

namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
    public ListViewItemTemplates()
    {
        InitializeComponent();
        Add("CustomerListViewItemTemplate", CreateCustomerItemTemplate());
    }

    /// <summary>
    /// The factory runs each time a row is created, so every row gets its own grid and controls.
    /// </summary>
    static DataTemplate CreateCustomerItemTemplate() => new(() =>
    {
        // The name column takes the remaining width and the checkbox column only as much as the
        // checkbox needs.
        Grid grid = new()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
            },
        };

        Label name = new();
        name.SetBinding(Label.TextProperty, static (Customer3d customer) => customer.FullName);
        grid.Add(name, 0, 0);

        CheckBox isCompany = new();
        // Two-way, so ticking the box also sets IsCompany on the customer.
        isCompany.SetBinding(CheckBox.IsCheckedProperty, static (Customer3d customer) => customer.IsCompany, BindingMode.TwoWay);
        grid.Add(isCompany, 1, 0);

        return grid;
    });
}
