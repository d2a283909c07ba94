/*
 * Builds the shell's flyout header entirely in code and returns it as a single view. A two-by-two
 * grid holds the logo and a pin toggle button in its top row, and a stack of status labels
 * spanning both columns in its bottom row. Commands, visibility and trigger values come from
 * bindings against whatever binding context the view receives. Styles, colours and sizes come from
 * FindResource, which checks the shell's own resources before the application's. Several text
 * colours follow the background of the enclosing ContentView, so header text keeps its contrast
 * when PrimaryColor changes.
 */
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using PrintCostCalculator3d.Resources.Localization;

namespace PrintCostCalculator3d
{
    public partial class AppShell : Shell
    {
        private object LoadFlyoutContent()
        {
            // Phones get a 92-unit header and every other idiom gets 124 units.
            var flyoutContent = new ContentView
            {
                HeightRequest = DeviceInfo.Idiom == DeviceIdiom.Phone ? 92d : 124d,
            };
            // A dynamic resource is used so the header repaints if PrimaryColor is replaced at
            // runtime.
            flyoutContent.SetDynamicResource(VisualElement.BackgroundProperty, "PrimaryColor");

            // The top row takes the remaining height, and the bottom row sizes to the info labels.
            // The first column holds the logo and the second sizes to the pin button.
            var layoutGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto),
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                },
            };

            var logoImage = new Image
            {
                HeightRequest = 24d,
                Margin = new Thickness(4d),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("logo.png"),
            };
            // No row or column is set, so the logo sits in row 0, column 0.
            layoutGrid.Children.Add(logoImage);

            var pinButton = new Button
            {
                Margin = new Thickness(4d),
            };
            Grid.SetColumn(pinButton, 1);
            pinButton.SetBinding(Button.CommandProperty, new Binding("ToggleFlyoutPinningCommand"));
            VisualStateManager.GetVisualStateGroups(pinButton).Add(new VisualStateGroup());

            // Style setters supply the unpinned icon and colour. While the trigger's condition
            // holds, its setters override them with the pin-off icon.
            var pinButtonStyle = new Style(typeof(Button))
            {
                BasedOn = (Style)FindResource("Style.Core.Button.Icon.MaterialDesign"),
            };
            var keepOpenTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("KeepFlyoutOpen", BindingMode.TwoWay),
                Value = "true",
            };
            keepOpenTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = MaterialIcons.PinOffOutline });
            // Each call builds a new Binding instance, so the trigger setter and the base setter
            // never share one object.
            keepOpenTrigger.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = CreateBackgroundContrastBinding() });
            pinButtonStyle.Triggers.Add(keepOpenTrigger);
            pinButtonStyle.Setters.Add(new Setter { Property = Button.TextProperty, Value = MaterialIcons.PinOutline });
            pinButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = CreateBackgroundContrastBinding() });
            pinButton.Style = pinButtonStyle;
            layoutGrid.Children.Add(pinButton);

            var infoStack = new VerticalStackLayout();
            // Row 1 plus a span of 2 places the label stack under both the logo and the pin
            // button.
            Grid.SetRow(infoStack, 1);
            Grid.SetColumnSpan(infoStack, 2);

            var preReleaseLabel = new Label();
            // The note is shown only while IsBeta is true. Tapping it runs
            // ShowPreReleaseInfoCommand.
            preReleaseLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBeta"));
            preReleaseLabel.Margin = new Thickness(4d, 2d);
            preReleaseLabel.VerticalTextAlignment = TextAlignment.Center;
            preReleaseLabel.HorizontalTextAlignment = TextAlignment.Center;
            preReleaseLabel.Style = (Style)FindResource("Style.Core.Label.Link");
            preReleaseLabel.Text = Strings.NoteThisIsAPreRelease;
            preReleaseLabel.SetValue(Label.TextColorProperty, FindResource("Yellow"));
            // The unboxing cast needs SmallTextSize to exist as a double. A missing key returns
            // null, and unboxing null throws.
            preReleaseLabel.FontSize = (double)FindResource("SmallTextSize");
            var preReleaseTap = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
            };
            preReleaseTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ShowPreReleaseInfoCommand"));
            preReleaseLabel.GestureRecognizers.Add(preReleaseTap);
            infoStack.Children.Add(preReleaseLabel);

            var versionLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(4d, 2d),
            };
            versionLabel.SetBinding(Label.TextColorProperty, CreateBackgroundContrastBinding());
            // The text defaults to LiteVersion and changes to ProVersion only while IsLightVersion
            // matches "false".
            var versionLabelStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)FindResource("Style.Core.Label.Small"),
            };
            var fullVersionTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsLightVersion"),
                Value = "false",
            };
            fullVersionTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.ProVersion });
            versionLabelStyle.Triggers.Add(fullVersionTrigger);
            versionLabelStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.LiteVersion });
            versionLabel.Style = versionLabelStyle;
            infoStack.Children.Add(versionLabel);

            var demoModeLabel = new Label();
            demoModeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDemoModeOn"));
            // The margin is 2 on the left and 10 on the top, right and bottom.
            demoModeLabel.Margin = new Thickness(2d, 10d, 10d, 10d);
            demoModeLabel.VerticalTextAlignment = TextAlignment.Center;
            demoModeLabel.HorizontalTextAlignment = TextAlignment.Center;
            demoModeLabel.SetValue(Label.TextColorProperty, FindResource("White"));
            demoModeLabel.Style = (Style)FindResource("Style.Core.Label.Default");
            demoModeLabel.Text = Strings.DemoModeIsOn;
            infoStack.Children.Add(demoModeLabel);

            var separator = new BoxView();
            // The separator uses Gray100 under the light theme and Gray800 under the dark theme.
            separator.SetAppTheme(VisualElement.BackgroundProperty, FindResource("Gray100"), FindResource("Gray800"));
            infoStack.Children.Add(separator);

            layoutGrid.Children.Add(infoStack);
            flyoutContent.Content = layoutGrid;
            return flyoutContent;
        }

        /// <summary>
        /// Binds to the Background of the nearest ancestor ContentView, which here is the header
        /// itself. The value passes through the BrushToBlackWhiteConverter resource, so the colour
        /// tracks the header background.
        /// </summary>
        private Binding CreateBackgroundContrastBinding()
        {
            return new Binding(
                "Background",
                BindingMode.OneWay,
                (IValueConverter)FindResource("BrushToBlackWhiteConverter"),
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ContentView)));
        }

        /// <summary>
        /// Shell-level entries win over application-level entries that share a key. When neither
        /// dictionary has the key, or there is no current application, the result is null.
        /// </summary>
        private object? FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources.TryGetValue(key, out var appValue) == true)
                return appValue;
            return null;
        }
    }
}
