/*
 * Builds, in code, the visual tree for one list item that describes a library: a favourite icon,
 * name, description and license in the top row, a bar showing whether the item has been modified,
 * and a button that opens the library's web page. Each call to LoadDataTemplate creates a new Grid
 * whose labels bind to Library, Description, License, StateChanged and LibraryUrl on the item's
 * binding context. Styles, colours and fonts are looked up by key through FindResource, which
 * searches parent dictionaries, then the root dictionary, then application resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;
#nullable disable
namespace PrintCostCalculator3d.Themes.ItemTemplates;

public partial class ListViewItemTemplates : ResourceDictionary
{
private sealed partial class agn
{
  internal object LoadDataTemplate()
  {
    // On tablets the details grid uses 48-unit sizes for its icon column and its top and bottom
    // rows; on every other idiom it uses 32.
    bool isTablet = DeviceInfo.Idiom == DeviceIdiom.Tablet;

    // The outer grid has a fixed 48-unit icon column and a star column. Row 0 takes the remaining
    // height, while rows 1 and 2 (the state bar and the button) size to their content.
    Grid itemGrid = new Grid
    {
      Padding = new Thickness(2d),
      Margin = new Thickness(1d),
      ColumnDefinitions = new ColumnDefinitionCollection(
        new ColumnDefinition(new GridLength(48d)),
        new ColumnDefinition(GridLength.Star)),
      RowDefinitions = new RowDefinitionCollection(
        new RowDefinition(GridLength.Star),
        new RowDefinition(GridLength.Auto),
        new RowDefinition(GridLength.Auto)),
    };

    // Favourite icon
    Label iconLabel = new Label
    {
      Margin = new Thickness(3.5, 0d, 0d, 0d),
      Style = (Style)FindResource("Style.Core.Label.Icon"),
      Text = global::TelmeNia.Shared.Syncfusion.FontIcons.SyncfusionIcons.Fav,
      FontSize = 24d,
    };
    // The colour is set as a local value, which takes precedence over any text colour the icon
    // style sets.
    iconLabel.SetValue(Label.TextColorProperty, FindResource("Red"));
    itemGrid.Children.Add(iconLabel);

    // Library details
    Grid detailsGrid = new Grid
    {
      RowSpacing = 1d,
      Padding = new Thickness(2d, 5d, -10d, 0d),
      ColumnDefinitions = isTablet
        ? new ColumnDefinitionCollection(new ColumnDefinition(new GridLength(48d)), new ColumnDefinition(GridLength.Star))
        : new ColumnDefinitionCollection(new ColumnDefinition(new GridLength(32d)), new ColumnDefinition(GridLength.Star)),
      RowDefinitions = isTablet
        ? new RowDefinitionCollection(new RowDefinition(new GridLength(48d)), new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(48d)))
        : new RowDefinitionCollection(new RowDefinition(new GridLength(32d)), new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(32d))),
    };
    // The details sit in column 1, next to the icon. With no row set they stay in row 0.
    Grid.SetColumn(detailsGrid, 1);

    Label libraryLabel = new Label
    {
      LineBreakMode = LineBreakMode.NoWrap,
      Style = (Style)FindResource("Style.Core.Label.Primary"),
    };
    // The name spans both detail columns and stays on one line, so a long name is cut off rather
    // than wrapped.
    Grid.SetColumnSpan(libraryLabel, 2);
    libraryLabel.SetBinding(Label.TextProperty, new Binding("Library"));
    detailsGrid.Children.Add(libraryLabel);

    Label descriptionLabel = new Label
    {
      Style = (Style)FindResource("Style.Core.Label.Default"),
      LineBreakMode = LineBreakMode.WordWrap,
    };
    Grid.SetColumnSpan(descriptionLabel, 2);
    Grid.SetRow(descriptionLabel, 1);
    descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
    detailsGrid.Children.Add(descriptionLabel);

    Label licenseIconLabel = new Label
    {
      Text = global::TelmeNia.Shared.Syncfusion.FontIcons.SyncfusionIcons.Termsofservice,
      FontFamily = (string)FindResource("FontIcons"),
      HorizontalTextAlignment = TextAlignment.Start,
      VerticalTextAlignment = TextAlignment.Center,
      Margin = new Thickness(0d),
    };
    // With no column set, the license icon goes in column 0, so its width follows the
    // idiom-dependent size.
    Grid.SetRow(licenseIconLabel, 2);
    detailsGrid.Children.Add(licenseIconLabel);

    Label licenseLabel = new Label
    {
      Margin = new Thickness(0d),
      Style = (Style)FindResource("Style.Core.Label.Small"),
      LineBreakMode = LineBreakMode.WordWrap,
      VerticalTextAlignment = TextAlignment.Center,
    };
    Grid.SetRow(licenseLabel, 2);
    Grid.SetColumn(licenseLabel, 1);
    licenseLabel.SetBinding(Label.TextProperty, new Binding("License"));
    detailsGrid.Children.Add(licenseLabel);

    itemGrid.Children.Add(detailsGrid);

    // Modification state
    HorizontalStackLayout stateLayout = new HorizontalStackLayout
    {
      Spacing = 2d,
      Margin = new Thickness(0d, 8d),
    };
    Grid.SetRow(stateLayout, 1);
    Grid.SetColumnSpan(stateLayout, 2);
    // The state bar's background is Gray200 in the light theme and Gray800 in the dark theme.
    stateLayout.SetAppTheme<object>(VisualElement.BackgroundProperty, FindResource("Gray200"), FindResource("Gray800"));

    Style stateIconStyle = new Style(typeof(Label))
    {
      BasedOn = (Style)FindResource("Style.Core.Label.Icon.MaterialDesign"),
    };
    // When StateChanged matches "True", this trigger's setter overrides the style's base Green
    // setter and the icon turns red. Otherwise it stays green. Trigger setters win over style
    // setters whatever order they are added in.
    DataTrigger stateIconTrigger = new DataTrigger(typeof(Label))
    {
      Binding = new Binding("StateChanged"),
      Value = "True",
    };
    stateIconTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("Red") });
    stateIconStyle.Triggers.Add(stateIconTrigger);
    stateIconStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("Green") });

    Label stateIconLabel = new Label
    {
      VerticalTextAlignment = TextAlignment.Center,
      HorizontalTextAlignment = TextAlignment.Center,
      Text = global::TelmeNia.Shared.FontIcons.MaterialIcons.CheckboxMarkedCircleOutline,
      Style = stateIconStyle,
    };
    stateLayout.Children.Add(stateIconLabel);

    Style stateTextStyle = new Style(typeof(Label))
    {
      BasedOn = (Style)FindResource("Style.Core.Label.Default"),
    };
    DataTrigger stateTextTrigger = new DataTrigger(typeof(Label))
    {
      Binding = new Binding("StateChanged"),
      Value = "True",
    };
    // The same pattern drives the text: ResourceModified while StateChanged is true,
    // ResourceOriginalState otherwise.
    stateTextTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.ResourceModified });
    stateTextStyle.Triggers.Add(stateTextTrigger);
    stateTextStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.ResourceOriginalState });

    Label stateLabel = new Label
    {
      VerticalTextAlignment = TextAlignment.Center,
      HorizontalTextAlignment = TextAlignment.Start,
      Style = stateTextStyle,
    };
    stateLayout.Children.Add(stateLabel);

    itemGrid.Children.Add(stateLayout);

    // Open the library's web page
    Button openButton = new Button
    {
      Text = Strings.ViewInBrowser,
      CornerRadius = 4,
    };
    Grid.SetRow(openButton, 2);
    Grid.SetColumnSpan(openButton, 2);
    // The item's own context only supplies the URL parameter. The command comes from the first
    // ancestor whose BindingContext is a BaseViewModel.
    openButton.SetBinding(Button.CommandProperty, new Binding("OpenUriCommand",
      source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(BaseViewModel), 1)));
    openButton.SetBinding(Button.CommandParameterProperty, new Binding("LibraryUrl"));
    // Text and CornerRadius were set as local values, so they take precedence over matching
    // setters in this style.
    openButton.SetValue(VisualElement.StyleProperty, FindResource("Style.Core.Button.LinkRound"));
    itemGrid.Children.Add(openButton);

    // A new tree is built on every call, so each list item gets its own controls and bindings.
    return itemGrid;
  }

  private object FindResource(string key)
  {
    // The first match wins, so a key defined in several places resolves in this order: parent
    // dictionaries, then the root, then the application.
    foreach (object parent in parentValues)
    {
      if (parent is ResourceDictionary parentResources && parentResources.TryGetValue(key, out object parentValue))
        return parentValue;
    }
    if (root is ResourceDictionary rootResources && rootResources.TryGetValue(key, out object rootValue))
      return rootValue;
    Application application = Application.Current;
    if (application != null && application.Resources.TryGetValue(key, out object applicationValue))
      return applicationValue;
    // When no scope has the key, the result is null. A (Style) cast then yields a null style,
    // which leaves the element with its default look.
    return null;
  }
}
}
