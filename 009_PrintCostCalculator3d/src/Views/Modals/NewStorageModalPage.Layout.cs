/*
 * Builds the storage add-or-edit modal: a busy indicator wraps a four-row grid holding a header,
 * name and capacity fields, a location editor with its list, and a save footer. Each control gets
 * its data and commands through bindings to the page's BindingContext, and styles come from
 * application resources looked up by key.
 */
using TelmeNia.Shared.FontIcons;
using TelmeNia.Shared.Syncfusion.Controls;
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using PrintCostCalculator3d.Controls;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Views.Modals;

public partial class NewStorageModalPage : ContentPage
{
    /// <summary>
    /// Yields null when there is no current application or the key is missing, so the casts that
    /// follow return null instead of throwing.
    /// </summary>
    static object Resource(string key) =>
        Application.Current is not null && Application.Current.Resources.TryGetValue(key, out object value) ? value : null;

    /// <summary>
    /// Takes the Background of the nearest enclosing SfTextInputLayout, so each entry matches its
    /// wrapper.
    /// </summary>
    static Binding AncestorBackground() =>
        new("Background", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SfTextInputLayout)));

    static SfTextInputLayout CreateTextInput(string hint, string icon, View content)
    {
        SfTextInputLayout layout = new()
        {
            Hint = hint,
            ErrorText = "",
            LeadingView = new Label
            {
                Style = (Style)Resource("Style.Core.Label.Icon.MaterialDesign.TextInputLayout"),
                Text = icon,
            },
        };
        content.SetBinding(BackgroundProperty, AncestorBackground());
        layout.Content = content;
        return layout;
    }

    static Entry CreateNameEntry(string path)
    {
        Entry entry = new() { Keyboard = Keyboard.Default };
        entry.SetBinding(Entry.TextProperty, new Binding(path, BindingMode.TwoWay));
        return entry;
    }

    static SfNumericEntry CreateCapacityEntry(string path)
    {
        // With "N0", a capacity of 1500 shows as 1,500 (en-US), with no decimals.
        SfNumericEntry entry = new()
        {
            CustomFormat = "N0",
            Margin = new Thickness(5, 0),
        };
        entry.SetBinding(SfNumericEntry.ValueProperty, new Binding(path, BindingMode.TwoWay));
        return entry;
    }

    /// <summary>
    /// The headline and save button start with the "new" and "add" texts, and switch to edit and
    /// save texts when IsEdit is true.
    /// </summary>
    private void InitializeComponent()
    {
        Title = Strings.NewStorage;
        Style = (Style)Resource("Style.Core.ContentPage.Modal");
        this.SetAppTheme(BackgroundProperty, Resource("Gray100"), Resource("Gray900"));

        SfBusyIndicator busyIndicator = new()
        {
            Style = (Style)Resource("Style.Syncfusion.SfBusyIndicator.Loading"),
        };
        busyIndicator.SetBinding(SfBusyIndicator.IsRunningProperty, new Binding("IsBusy"));

        Grid rootGrid = new()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(48)),
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
            },
        };

        // Header
        VerticalStackLayout headerLayout = new()
        {
            Padding = new Thickness(16, 8),
            Spacing = 0,
        };

        Style headlineStyle = new(typeof(Label))
        {
            BasedOn = (Style)Resource("Style.Core.Label.Headline"),
        };
        headlineStyle.Triggers.Add(new MultiTrigger(typeof(Label))
        {
            Conditions =
            {
                new BindingCondition { Binding = new Binding("IsEdit"), Value = "True" },
            },
            Setters =
            {
                new Setter { Property = Label.TextProperty, Value = Strings.EditStorage },
            },
        });
        headlineStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.NewStorage });

        Label headlineLabel = new()
        {
            Margin = new Thickness(16, 8),
            HorizontalTextAlignment = TextAlignment.Start,
        };
        headlineLabel.SetValue(Label.FontFamilyProperty, Resource("MontserratSemiBold"));
        headlineLabel.SetAppTheme(Label.TextColorProperty, Resource("Gray900"), Resource("Gray100"));
        headlineLabel.Style = headlineStyle;
        headerLayout.Children.Add(headlineLabel);

        headerLayout.Children.Add(new BoxView
        {
            Style = (Style)Resource("Style.Core.BoxView.Separator"),
        });
        rootGrid.Children.Add(headerLayout);

        Button closeButton = new()
        {
            Text = SyncfusionIcons.Close,
            Style = (Style)Resource("Style.Core.Button.Icon"),
        };
        Grid.SetColumn(closeButton, 1);
        closeButton.SetBinding(Button.CommandProperty, new Binding("BackCommand"));
        rootGrid.Children.Add(closeButton);

        // Storage
        ScrollView scrollView = new();
        Grid.SetRow(scrollView, 1);
        Grid.SetColumnSpan(scrollView, 2);

        VerticalStackLayout storageLayout = new()
        {
            Style = (Style)Resource("Style.Core.VerticalStackLayout.Modal"),
        };

        Grid storageGrid = new()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Star),
            },
        };
        storageGrid.Children.Add(CreateTextInput(Strings.Name, MaterialIcons.Pencil, CreateNameEntry("Name")));

        SfTextInputLayout capacityLayout = CreateTextInput(Strings.Capacity, MaterialIcons.SizeM, CreateCapacityEntry("Capacity"));
        Grid.SetColumn(capacityLayout, 1);
        storageGrid.Children.Add(capacityLayout);

        storageLayout.Children.Add(storageGrid);
        storageLayout.Children.Add(new BoxView());
        storageLayout.Children.Add(new Label
        {
            Style = (Style)Resource("Style.Core.Label.Settings"),
            Text = Strings.StorageLocations,
        });
        scrollView.Content = storageLayout;
        rootGrid.Children.Add(scrollView);

        // Storage locations
        Grid locationsGrid = new()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
            },
        };
        Grid.SetColumnSpan(locationsGrid, 2);
        Grid.SetRow(locationsGrid, 2);

        SfTextInputLayout locationNameLayout = CreateTextInput(Strings.Name, MaterialIcons.Pencil, CreateNameEntry("NameStorageLocation"));
        locationNameLayout.Margin = new Thickness(16, 4, 0, 4);
        locationsGrid.Children.Add(locationNameLayout);

        SfTextInputLayout locationCapacityLayout = CreateTextInput(Strings.Capacity, MaterialIcons.SizeM, CreateCapacityEntry("CapacityStorageLocation"));
        locationCapacityLayout.Margin = new Thickness(16, 4);
        Grid.SetColumn(locationCapacityLayout, 1);
        locationsGrid.Children.Add(locationCapacityLayout);

        Button addLocationButton = new()
        {
            Margin = new Thickness(0, 0, 16, 16),
            Style = (Style)Resource("Style.Core.Button.IconPrimary.MaterialDesign"),
            Text = MaterialIcons.Plus,
        };
        Grid.SetColumn(addLocationButton, 2);
        addLocationButton.SetBinding(Button.CommandProperty, new Binding("AddStorageLocationCommand"));
        locationsGrid.Children.Add(addLocationButton);

        SearchableListView locationsListView = new()
        {
            AutoFitMode = AutoFitMode.None,
            ItemSize = 64,
            IsStickyHeader = false,
            IsStickyGroupHeader = true,
            AllowGroupExpandCollapse = true,
            SelectionGesture = TouchGesture.Tap,
            SelectionMode = Syncfusion.Maui.ListView.SelectionMode.SingleDeselect,
            ItemTemplate = (DataTemplate)Resource("DataTemplate.Custom.Storage3dLocation.Default"),
            HeaderTemplate = (DataTemplate)Resource("DataTemplate.Syncfusion.Header.SortOnly"),
            GroupHeaderTemplate = (DataTemplate)Resource("DataTemplate.Syncfusion.Header.Group"),
            Style = (Style)Resource("Style.Syncfusion.SearchableListView.DeleteEditSwipe"),
            StartSwipeTemplate = new DataTemplate(new DeleteSwipeTemplate().LoadDataTemplate),
            EmptyView = new Label
            {
                Text = Strings.NoItemsAvailableDots,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Resource("Style.Core.Label.Medium"),
            },
        };
        Grid.SetRow(locationsListView, 1);
        Grid.SetColumnSpan(locationsListView, 3);
        locationsListView.SetBinding(SfListView.ItemsSourceProperty, new Binding("StorageLocations"));
        locationsListView.SetBinding(EnhancedListView.SelectedItemsListProperty, new Binding("SelectedMaterialList", BindingMode.TwoWay));
        locationsListView.SetBinding(EnhancedListView.DefaultSortDescriptorProperty, new Binding("DefaultSortDescriptor"));
        locationsListView.SetBinding(SfListView.LongPressCommandProperty, new Binding("ActionFromHoldCommand"));
        locationsListView.SetBinding(EnhancedListView.SortCommandProperty, new Binding("ExecuteSortCommand"));
        locationsGrid.Children.Add(locationsListView);

        rootGrid.Children.Add(locationsGrid);

        // Footer
        VerticalStackLayout footerLayout = new();
        Grid.SetColumnSpan(footerLayout, 2);
        Grid.SetRow(footerLayout, 3);
        footerLayout.SetAppTheme(BackgroundProperty, Resource("Gray50"), Resource("Gray800"));
        footerLayout.Children.Add(new BoxView());

        Style saveButtonStyle = new(typeof(Button))
        {
            BasedOn = (Style)Resource("Style.Core.Button.RoundedLong"),
        };
        saveButtonStyle.Triggers.Add(new MultiTrigger(typeof(Button))
        {
            Conditions =
            {
                new BindingCondition { Binding = new Binding("IsEdit"), Value = "True" },
            },
            Setters =
            {
                new Setter { Property = Button.TextProperty, Value = Strings.ButtonSave },
            },
        });
        saveButtonStyle.Setters.Add(new Setter { Property = Button.TextProperty, Value = Strings.ButtonAdd });

        Button saveButton = new()
        {
            Margin = new Thickness(20, 12, 20, 12),
        };
        saveButton.SetBinding(Button.CommandProperty, new Binding("SaveCommand"));
        saveButton.Style = saveButtonStyle;
        footerLayout.Children.Add(saveButton);

        rootGrid.Children.Add(footerLayout);

        busyIndicator.Content = rootGrid;
        Content = busyIndicator;
    }
}
