/*
 * Builds the layout of a modal page in code for entering a storage, its capacity and a list of
 * storage locations. InitializeLayout creates a header, a scrollable form with a location list, a
 * busy indicator and a save button, places them in a three-row grid and assigns the grid as
 * Content. CreateInputLayout supplies each hinted text field. Every control binds by property
 * name, so these bindings resolve against whatever object is set as BindingContext.
 */
using CommunityToolkit.Maui.Converters;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewStorageModalPage : ContentPage
{
    #region Properties
    /// <summary>
    /// Returns null when BindingContext is unset or holds any other type, because it casts with as.
    /// </summary>
    public PrintCostCalculator3d.ViewModels.Modals.NewStorageModalPageViewModel? ViewModel => BindingContext as PrintCostCalculator3d.ViewModels.Modals.NewStorageModalPageViewModel;
    #endregion

    #region Layout
    void InitializeLayout()
    {
        ActivityIndicator busyIndicator = new() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));

        Label titleLabel = new() { Text = "New storage", FontSize = 20, VerticalOptions = LayoutOptions.Center };
        // InvertedBoolConverter flips IsEdit, so the title is shown only while IsEdit is false.
        titleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: new InvertedBoolConverter()));

        Button backButton = new() { Text = "Back" };
        backButton.SetBinding(Button.CommandProperty, new Binding("BackCommand"));

        Grid header = new()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
            },
        };
        header.Add(titleLabel, 0, 0);
        header.Add(backButton, 1, 0);

        SfTextInputLayout nameLayout = CreateInputLayout("Name", "Name", Keyboard.Text);
        SfTextInputLayout capacityLayout = CreateInputLayout("Capacity", "Capacity", Keyboard.Numeric);
        SfTextInputLayout locationNameLayout = CreateInputLayout("Storage location", "NameStorageLocation", Keyboard.Text);
        SfTextInputLayout locationCapacityLayout = CreateInputLayout("Capacity of the storage location", "CapacityStorageLocation", Keyboard.Numeric);

        Button addLocationButton = new() { Text = "Add storage location" };
        addLocationButton.SetBinding(Button.CommandProperty, new Binding("AddStorageLocationCommand"));

        SfListView storageLocationsListView = new()
        {
            SelectionMode = Syncfusion.Maui.ListView.SelectionMode.Multiple,
            HeightRequest = 250,
        };
        storageLocationsListView.SetBinding(SfListView.ItemsSourceProperty, new Binding("StorageLocations"));
        // TwoWay mode sends items the user selects in the list back to the bound property, not
        // just from it.
        storageLocationsListView.SetBinding(SfListView.SelectedItemsProperty, new Binding("SelectedMaterialList", BindingMode.TwoWay));

        Button sortButton = new() { Text = "Sort" };
        // The sort command receives DefaultSortDescriptor as its parameter when the button is
        // tapped.
        sortButton.SetBinding(Button.CommandParameterProperty, new Binding("DefaultSortDescriptor"));
        storageLocationsListView.SetBinding(SfListView.HoldCommandProperty, new Binding("ActionFromHoldCommand"));
        sortButton.SetBinding(Button.CommandProperty, new Binding("ExecuteSortCommand"));

        VerticalStackLayout form = new()
        {
            Spacing = 8,
            Children =
            {
                nameLayout,
                capacityLayout,
                locationNameLayout,
                locationCapacityLayout,
                addLocationButton,
                sortButton,
                storageLocationsListView,
            },
        };

        Button saveButton = new();
        saveButton.SetBinding(Button.CommandProperty, new Binding("SaveCommand"));
        // The button reads "Update" when IsEdit is true and "Save" when it is false.
        saveButton.SetBinding(Button.TextProperty, new Binding("IsEdit", converter: new BoolToObjectConverter { TrueObject = "Update", FalseObject = "Save" }));

        Grid root = new()
        {
            Padding = 12,
            RowSpacing = 8,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
            },
        };
        root.Add(header, 0, 0);
        root.Add(new ScrollView { Content = form }, 0, 1);
        // The indicator shares row 1 with the scroll view and is added after it, so it is drawn
        // above the form.
        root.Add(busyIndicator, 0, 1);
        root.Add(saveButton, 0, 2);

        Content = root;
    }

    static SfTextInputLayout CreateInputLayout(string hint, string path, Keyboard keyboard)
    {
        SfTextInputLayout inputLayout = new() { Hint = hint };
        Entry entry = new() { Keyboard = keyboard };
        // This binding uses the input layout itself as its source rather than the BindingContext,
        // so the entry's background follows the layout's background.
        entry.SetBinding(VisualElement.BackgroundProperty, new Binding(nameof(VisualElement.Background), source: inputLayout));
        // The path resolves against the BindingContext the entry inherits once it is placed in the
        // page, and TwoWay sends typed text back to that property.
        entry.SetBinding(Entry.TextProperty, new Binding(path, BindingMode.TwoWay));
        inputLayout.Content = entry;
        return inputLayout;
    }
    #endregion
}
