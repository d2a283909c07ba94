/*
 * Builds the customer form in code, with every control bound to its view model.
 */
namespace PrintCostCalculator3d.Views.Modals;

using CommunityToolkit.Maui.Converters;
using PrintCostCalculator3d.ViewModels.Modals;
using System.Windows.Input;

public partial class NewCustomerModalPage : ContentPage
{
    /// <summary>
    /// IsCompany swaps private and company fields; IsEdit relabels the title and the save button.
    /// </summary>
    private void InitializeComponent()
    {
        this.SetBinding(IsBusyProperty, static (NewCustomerModalPageViewModel vm) => vm.IsBusy);

        // Header
        Label titleLabel = new() { Text = "New customer", FontSize = 20, VerticalOptions = LayoutOptions.Center };
        titleLabel.Triggers.Add(new DataTrigger(typeof(Label))
        {
            Binding = BindingBase.Create(static (NewCustomerModalPageViewModel vm) => vm.IsEdit),
            Value = true,
            Setters = { new Setter { Property = Label.TextProperty, Value = "Edit customer" } }
        });

        Button backButton = new() { Text = "Back", HorizontalOptions = LayoutOptions.End };
        backButton.SetBinding(Button.CommandProperty, static ICommand (NewCustomerModalPageViewModel vm) => vm.BackCommand);

        Grid header = new()
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }
        };
        header.Add(titleLabel, 0, 0);
        header.Add(backButton, 1, 0);

        // Customer type
        RadioButton privateRadio = new() { Content = "Private person", GroupName = "CustomerType" };
        privateRadio.SetBinding(RadioButton.IsCheckedProperty, static (NewCustomerModalPageViewModel vm) => vm.IsCompany, BindingMode.TwoWay, new InvertedBoolConverter());

        RadioButton companyRadio = new() { Content = "Company", GroupName = "CustomerType" };
        companyRadio.SetBinding(RadioButton.IsCheckedProperty, static (NewCustomerModalPageViewModel vm) => vm.IsCompany, BindingMode.TwoWay);

        // Customer
        Picker salutationPicker = new() { Title = "Salutation" };
        salutationPicker.SetBinding(VisualElement.IsVisibleProperty, static (NewCustomerModalPageViewModel vm) => vm.IsCompany, converter: new InvertedBoolConverter());
        salutationPicker.SetBinding(Picker.ItemsSourceProperty, static (NewCustomerModalPageViewModel vm) => vm.Salutations);
        salutationPicker.SetBinding(Picker.SelectedItemProperty, static (NewCustomerModalPageViewModel vm) => vm.Salutation, BindingMode.TwoWay);

        Entry nameEntry = new() { Placeholder = "Name" };
        nameEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.Name, BindingMode.TwoWay);

        Entry lastNameEntry = new() { Placeholder = "Last name" };
        lastNameEntry.SetBinding(VisualElement.IsVisibleProperty, static (NewCustomerModalPageViewModel vm) => vm.IsCompany, converter: new InvertedBoolConverter());
        lastNameEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.LastName, BindingMode.TwoWay);

        Entry vatEntry = new() { Placeholder = "VAT" };
        vatEntry.SetBinding(VisualElement.IsVisibleProperty, static (NewCustomerModalPageViewModel vm) => vm.IsCompany);
        vatEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.VAT, BindingMode.TwoWay);

        // Contact person
        CheckBox addContactPersonCheckBox = new() { VerticalOptions = LayoutOptions.Center };
        addContactPersonCheckBox.SetBinding(CheckBox.IsCheckedProperty, static (NewCustomerModalPageViewModel vm) => vm.AddContactPerson, BindingMode.TwoWay);

        HorizontalStackLayout addContactPersonRow = new()
        {
            Spacing = 4,
            Children =
            {
                addContactPersonCheckBox,
                new Label { Text = "Add contact person", VerticalOptions = LayoutOptions.Center }
            }
        };

        Picker contactPersonSalutationPicker = new() { Title = "Salutation" };
        contactPersonSalutationPicker.SetBinding(Picker.ItemsSourceProperty, static (NewCustomerModalPageViewModel vm) => vm.Salutations);
        contactPersonSalutationPicker.SetBinding(Picker.SelectedItemProperty, static (NewCustomerModalPageViewModel vm) => vm.ContactPersonSalutation, BindingMode.TwoWay);

        Entry contactPersonNameEntry = new() { Placeholder = "First name" };
        contactPersonNameEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.ContactPersonName, BindingMode.TwoWay);

        Entry contactPersonLastNameEntry = new() { Placeholder = "Last name" };
        contactPersonLastNameEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.ContactPersonLastName, BindingMode.TwoWay);

        Entry contactPersonEmailEntry = new() { Placeholder = "Email", Keyboard = Keyboard.Email };
        contactPersonEmailEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.ContactPersonEmail, BindingMode.TwoWay);

        Entry contactPersonPhoneEntry = new() { Placeholder = "Phone number", Keyboard = Keyboard.Telephone };
        contactPersonPhoneEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.ContactPersonPhoneNumber, BindingMode.TwoWay);

        VerticalStackLayout contactPersonLayout = new()
        {
            Spacing = 8,
            Children =
            {
                contactPersonSalutationPicker,
                contactPersonNameEntry,
                contactPersonLastNameEntry,
                contactPersonEmailEntry,
                contactPersonPhoneEntry,
            }
        };
        contactPersonLayout.SetBinding(VisualElement.IsVisibleProperty, static (NewCustomerModalPageViewModel vm) => vm.AddContactPerson);

        BoxView contactPersonSeparator = new() { HeightRequest = 1, Margin = new Thickness(0, 8) };
        contactPersonSeparator.SetBinding(VisualElement.IsVisibleProperty, static (NewCustomerModalPageViewModel vm) => vm.AddContactPerson);

        // Address
        Entry streetEntry = new() { Placeholder = "Street" };
        streetEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.Street, BindingMode.TwoWay);

        Entry supplementEntry = new() { Placeholder = "Supplement" };
        supplementEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.Supplement, BindingMode.TwoWay);

        Entry zipCodeEntry = new() { Placeholder = "Zip code" };
        zipCodeEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.ZipCode, BindingMode.TwoWay);

        Entry cityEntry = new() { Placeholder = "City" };
        cityEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.City, BindingMode.TwoWay);

        Entry countryCodeEntry = new() { Placeholder = "Country code" };
        countryCodeEntry.SetBinding(Entry.TextProperty, static (NewCustomerModalPageViewModel vm) => vm.CountryCode, BindingMode.TwoWay);

        // Save
        Button saveButton = new() { Text = "Save" };
        saveButton.SetBinding(Button.CommandProperty, static ICommand (NewCustomerModalPageViewModel vm) => vm.SaveCommand);
        saveButton.Triggers.Add(new DataTrigger(typeof(Button))
        {
            Binding = BindingBase.Create(static (NewCustomerModalPageViewModel vm) => vm.IsEdit),
            Value = true,
            Setters = { new Setter { Property = Button.TextProperty, Value = "Update" } }
        });

        Content = new ScrollView
        {
            Content = new VerticalStackLayout
            {
                Padding = new Thickness(16),
                Spacing = 8,
                Children =
                {
                    header,
                    privateRadio,
                    companyRadio,
                    salutationPicker,
                    nameEntry,
                    lastNameEntry,
                    vatEntry,
                    addContactPersonRow,
                    contactPersonLayout,
                    contactPersonSeparator,
                    streetEntry,
                    supplementEntry,
                    zipCodeEntry,
                    cityEntry,
                    countryCodeEntry,
                    saveButton,
                }
            }
        };
    }
}
