/*
 * Adds a keyed data template to this resource dictionary that builds one customer card per item: a
 * bold full name beside a company checkbox, then the name, street, zip and city. Controls are
 * created inside the template factory and take their values from bindings on the item's binding
 * context.
 */
using TelmeNia.Print3d.SQLite;

using Syncfusion.Maui.Core.Carousel;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.ListView.Helpers;

using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using static Microsoft.Maui.Controls.CollectionView;
using static Microsoft.Maui.Controls.MenuBarItem;

#nullable disable
namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class CollectionViewItemTemplates : ResourceDictionary
{
    void AddCustomerItemTemplate()
    {
        // The factory runs for each item the template is applied to, so every item gets its own
        // label and checkbox instances.
        Add("CustomerItemTemplate", new DataTemplate(() =>
        {
            Label fullName = new() { FontAttributes = FontAttributes.Bold };
            fullName.SetBinding(Label.TextProperty, nameof(Customer3d.FullName));

            CheckBox isCompany = new();
            // Two-way, so ticking the box writes IsCompany back to the bound customer.
            isCompany.SetBinding(CheckBox.IsCheckedProperty, nameof(Customer3d.IsCompany), BindingMode.TwoWay);

            Label name = new();
            name.SetBinding(Label.TextProperty, nameof(Customer3d.Name));

            Label street = new();
            // The indexed path shows only the first entry of Addresses; zip and city below use the
            // same index.
            street.SetBinding(Label.TextProperty, $"{nameof(Customer3d.Addresses)}[0].{nameof(Address.Street)}");

            Label zip = new();
            zip.SetBinding(Label.TextProperty, $"{nameof(Customer3d.Addresses)}[0].{nameof(Address.Zip)}");

            Label city = new();
            city.SetBinding(Label.TextProperty, $"{nameof(Customer3d.Addresses)}[0].{nameof(Address.City)}");

            // Zip and city share one row with 4 units of spacing between them.
            return new VerticalStackLayout
            {
                Children =
                {
                    new HorizontalStackLayout { Children = { fullName, isCompany } },
                    name,
                    street,
                    new HorizontalStackLayout { Spacing = 4, Children = { zip, city } },
                }
            };
        }));
    }
}

#nullable restore
