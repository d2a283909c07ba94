/*
 * Builds the filter page's controls in code, binding search text, chip selections and commands to
 * the binding context.
 */
using TelmeNia.Shared.Controls;
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui.Layouts;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Modals;
using Syncfusion.Maui.Core;

namespace PrintCostCalculator3d.Views.Modals;

public partial class FilterMaterialsModalPage : ContentPage
{
    /// <summary>
    /// Resource lookups try page resources first, then application resources, returning null when
    /// neither has the key.
    /// </summary>
    void InitializeComponent()
    {
        object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
        }

        FlexLayout CreateChipLayout() => new()
        {
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center,
            Direction = FlexDirection.Column,
            Wrap = FlexWrap.Wrap,
            JustifyContent = FlexJustify.Center,
            AlignContent = FlexAlignContent.SpaceAround,
            AlignItems = FlexAlignItems.Center,
        };

        Title = Strings.Filter;
        Style = (Style)FindResource("Style.Core.ContentPage.Modal");
        this.SetAppTheme<object>(VisualElement.BackgroundProperty, FindResource("Gray100"), FindResource("Gray900"));

        SfBusyIndicator busyIndicator = new();
        busyIndicator.SetBinding(SfBusyIndicator.IsRunningProperty, new Binding(nameof(FilterMaterialsModalPageViewModel.IsBusy)));
        busyIndicator.Style = (Style)FindResource("Style.Syncfusion.SfBusyIndicator.Loading");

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

        Label headlineLabel = new()
        {
            Margin = new Thickness(16, 8),
            FontFamily = (string)FindResource("MontserratSemiBold"),
            HorizontalTextAlignment = TextAlignment.Start,
        };
        headlineLabel.SetAppTheme<object>(Label.TextColorProperty, FindResource("Gray900"), FindResource("Gray100"));
        Style headlineStyle = new(typeof(Label))
        {
            BasedOn = (Style)FindResource("Style.Core.Label.Headline"),
        };
        headlineStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.Filter });
        headlineLabel.Style = headlineStyle;
        headerLayout.Children.Add(headlineLabel);

        BoxView headerSeparator = new()
        {
            Style = (Style)FindResource("Style.Core.BoxView.Separator"),
        };
        headerLayout.Children.Add(headerSeparator);
        rootGrid.Children.Add(headerLayout);

        Button closeButton = new();
        Grid.SetColumn(closeButton, 1);
        closeButton.SetBinding(Button.CommandProperty, new Binding("BackCommand"));
        closeButton.Text = SyncfusionIcons.Close;
        closeButton.Style = (Style)FindResource("Style.Core.Button.Icon");
        rootGrid.Children.Add(closeButton);

        // Content
        ScrollView scrollView = new();
        Grid.SetRow(scrollView, 1);
        Grid.SetColumnSpan(scrollView, 2);

        VerticalStackLayout contentLayout = new()
        {
            Style = (Style)FindResource("Style.Core.VerticalStackLayout.Modal"),
        };

        Grid searchGrid = new()
        {
            Style = (Style)FindResource("Style.Core.Grid.Default"),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Star),
            },
        };

        BorderlessEntry searchEntry = new();
        searchEntry.SetBinding(Entry.TextProperty, new Binding("SearchText", BindingMode.TwoWay));
        searchEntry.Margin = new Thickness(4, 2);
        searchGrid.Children.Add(searchEntry);

        SfChipGroup propertiesChipGroup = new()
        {
            ChipType = SfChipsType.Choice,
            Margin = new Thickness(4, 8),
        };
        Grid.SetRow(propertiesChipGroup, 1);
        propertiesChipGroup.SetBinding(SfChipGroup.ItemsSourceProperty, new Binding("Properties"));
        propertiesChipGroup.SetBinding(SfChipGroup.SelectedItemProperty, new Binding("SearchedProperties"));
        propertiesChipGroup.DisplayMemberPath = "LocalisedName";
        propertiesChipGroup.ChipPadding = new Thickness(4);
        propertiesChipGroup.ChipLayout = CreateChipLayout();

        Style propertiesChipGroupStyle = new(typeof(SfChipGroup))
        {
            BasedOn = (Style)FindResource("Style.Syncfusion.SfChipGroup.Default"),
        };
        DataTrigger emptySearchTrigger = new(typeof(SfChipGroup))
        {
            Binding = new Binding("SearchText.Length"),
            Value = "0",
        };
        emptySearchTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
        propertiesChipGroupStyle.Triggers.Add(emptySearchTrigger);
        propertiesChipGroupStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
        propertiesChipGroup.Style = propertiesChipGroupStyle;
        searchGrid.Children.Add(propertiesChipGroup);
        contentLayout.Children.Add(searchGrid);

        // Manufacturers
        Label manufacturersLabel = new()
        {
            Style = (Style)FindResource("Style.Core.Label.Settings"),
            Text = Strings.FilterSublineManufacturer,
            HorizontalTextAlignment = TextAlignment.Start,
        };
        contentLayout.Children.Add(manufacturersLabel);

        SfChipGroup manufacturersChipGroup = new()
        {
            Margin = new Thickness(8, 0),
        };
        manufacturersChipGroup.SetBinding(SfChipGroup.ItemsSourceProperty, new Binding("DefaultManufacturers"));
        manufacturersChipGroup.SetBinding(SfChipGroup.SelectedItemProperty, new Binding("SelectedManufacturers"));
        manufacturersChipGroup.ChipPadding = new Thickness(8, 8, 0, 0);
        manufacturersChipGroup.DisplayMemberPath = "Name";
        manufacturersChipGroup.HorizontalOptions = LayoutOptions.Start;
        manufacturersChipGroup.VerticalOptions = LayoutOptions.Center;
        manufacturersChipGroup.ChipType = SfChipsType.Choice;
        manufacturersChipGroup.Style = (Style)FindResource("Style.Syncfusion.SfChipGroup.Default");
        manufacturersChipGroup.ChipLayout = CreateChipLayout();
        contentLayout.Children.Add(manufacturersChipGroup);

        // Material families
        Label materialTypesLabel = new()
        {
            Style = (Style)FindResource("Style.Core.Label.Settings"),
            Text = Strings.MaterialTypes,
            HorizontalTextAlignment = TextAlignment.Start,
        };
        contentLayout.Children.Add(materialTypesLabel);

        SfChipGroup familiesChipGroup = new()
        {
            Margin = new Thickness(8, 0),
        };
        familiesChipGroup.SetBinding(SfChipGroup.ItemsSourceProperty, new Binding("MaterialFamilies"));
        familiesChipGroup.SetBinding(SfChipGroup.SelectedItemProperty, new Binding("SelectedFamilies"));
        familiesChipGroup.ChipPadding = new Thickness(8, 8, 0, 0);
        familiesChipGroup.HorizontalOptions = LayoutOptions.Start;
        familiesChipGroup.VerticalOptions = LayoutOptions.Center;
        familiesChipGroup.ChipType = SfChipsType.Choice;
        familiesChipGroup.Style = (Style)FindResource("Style.Syncfusion.SfChipGroup.Default");
        familiesChipGroup.ChipLayout = CreateChipLayout();
        contentLayout.Children.Add(familiesChipGroup);

        // Colors
        SfChipGroup colorsChipGroup = new()
        {
            IsEnabled = false,
            IsVisible = false,
            Margin = new Thickness(8, 0),
        };
        colorsChipGroup.SetBinding(SfChipGroup.ItemsSourceProperty, new Binding("AvailableColors"));
        colorsChipGroup.SetBinding(SfChipGroup.SelectedItemProperty, new Binding("SearchedColors"));
        colorsChipGroup.ChipPadding = new Thickness(8, 8, 0, 0);
        colorsChipGroup.HorizontalOptions = LayoutOptions.Start;
        colorsChipGroup.VerticalOptions = LayoutOptions.Center;
        colorsChipGroup.ChipType = SfChipsType.Choice;
        colorsChipGroup.Style = (Style)FindResource("Style.Syncfusion.SfChipGroup.Default");
        colorsChipGroup.ItemTemplate = new DataTemplate(new ColorChipTemplate().LoadDataTemplate);
        colorsChipGroup.ChipLayout = CreateChipLayout();
        contentLayout.Children.Add(colorsChipGroup);

        scrollView.Content = contentLayout;
        rootGrid.Children.Add(scrollView);

        // Footer
        VerticalStackLayout footerLayout = new();
        Grid.SetColumnSpan(footerLayout, 2);
        Grid.SetRow(footerLayout, 2);
        footerLayout.SetAppTheme<object>(VisualElement.BackgroundProperty, FindResource("Gray50"), FindResource("Gray800"));
        footerLayout.Children.Add(new BoxView());

        Button applyButton = new()
        {
            Margin = new Thickness(20, 12, 20, 12),
        };
        applyButton.SetBinding(Button.CommandProperty, new Binding("SaveCommand"));
        Style applyButtonStyle = new(typeof(Button))
        {
            BasedOn = (Style)FindResource("Style.Core.Button.RoundedLong"),
        };
        applyButtonStyle.Setters.Add(new Setter { Property = Button.TextProperty, Value = Strings.ButtonApplyFilter });
        applyButton.Style = applyButtonStyle;
        footerLayout.Children.Add(applyButton);
        rootGrid.Children.Add(footerLayout);

        busyIndicator.Content = rootGrid;
        Content = busyIndicator;
    }
}
