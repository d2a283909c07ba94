/*
 * Builds the list row for a print server from code: a selection check box, the server name, an
 * address:port line, a status row, and a refresh button. All of it goes into one two-column-band
 * grid that is returned as the template root. The status visuals are driven by style triggers on
 * the item's IsConnecting, IsOnline and AuthenticationFailed values. Three helpers support the
 * builder: one resolves resource keys from this dictionary or the application, one turns a
 * light/dark key pair into a theme binding, and one assembles multi-condition triggers that set a
 * single property.
 */
#pragma warning disable
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Xaml.Internals;
using PrintCostCalculator3d.Resources.Localization;
#nullable disable
namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    [Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Themes\\ItemTemplates\\ListViewItemTemplates.xaml")]
    [global::WinRT.WinRTExposedTypeAttribute(typeof(WinRT.PrintCostCalculator3dVtableClasses.PrintCostCalculator3d_Themes_DefaultThemeWinRTTypeDetails))]
    [global::WinRT.WinRTRuntimeClassNameAttribute("Windows.Foundation.Collections.IMap`2<String, Object>")]
    public partial class ListViewItemTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        /// <summary>
        /// Returns the root grid for one server item, with its binding context left to the hosting
        /// list. Columns are 32 units for the check box, star for the text, and 50 units for the
        /// button. Rows are star for the name block and a fixed 60 units for the status line.
        /// </summary>
        internal object CreateMoonrakerServerTemplateView()
        {
            Grid grid = new Grid();
            // A name scope on the root lets the registered names "Grid" and "MessageIcon" resolve
            // within this item only, so repeated rows do not collide.
            NameScope nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            nameScope.RegisterName("Grid", grid);
            // StyleId is filled from the registered name only when nothing has set it already.
            if (grid.StyleId == null)
                grid.StyleId = "Grid";
            grid.Padding = new Microsoft.Maui.Thickness(16d, 12d);
            grid.ColumnSpacing = 16d;
            grid.RowSpacing = 2d;
            grid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition[]
            {
                new ColumnDefinition(new Microsoft.Maui.GridLength(32d)),
                new ColumnDefinition(Microsoft.Maui.GridLength.Star),
                new ColumnDefinition(new Microsoft.Maui.GridLength(50d)),
            });
            grid.RowDefinitions = new RowDefinitionCollection(new RowDefinition[]
            {
                new RowDefinition(Microsoft.Maui.GridLength.Star),
                new RowDefinition(new Microsoft.Maui.GridLength(60d)),
            });

            // Selection state mirrors the surrounding list item
            Syncfusion.Maui.Buttons.SfCheckBox selectionCheckBox = new Syncfusion.Maui.Buttons.SfCheckBox();
            // The check box spans both rows and is disabled, so it reflects selection rather than
            // taking taps.
            Grid.SetRowSpan(selectionCheckBox, 2);
            selectionCheckBox.SetValue(Syncfusion.Maui.Buttons.ToggleButton.IsEnabledProperty, false);
            // The ancestor level 1 picks the nearest enclosing ListViewItem, and the two-way mode
            // keeps the box and that item's IsSelected in step.
            selectionCheckBox.SetBinding(Syncfusion.Maui.Buttons.SfCheckBox.IsCheckedProperty, new Binding(
                "IsSelected",
                BindingMode.TwoWay,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Syncfusion.Maui.ListView.ListViewItem), 1)));
            grid.Children.Add(selectionCheckBox);

            // Server name and address
            StackLayout serverInfoLayout = new StackLayout();
            Grid.SetColumn(serverInfoLayout, 1);

            Label serverNameLabel = new Label
            {
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                LineBreakMode = Microsoft.Maui.LineBreakMode.WordWrap,
                Margin = new Microsoft.Maui.Thickness(0d),
                Style = (Style)GetTemplateResource("Style.Core.Label.Medium"),
            };
            serverNameLabel.SetBinding(Label.TextProperty, new Binding("ServerName"));
            serverInfoLayout.Children.Add(serverNameLabel);

            Label serverAddressLabel = new Label
            {
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                LineBreakMode = Microsoft.Maui.LineBreakMode.WordWrap,
                Margin = new Microsoft.Maui.Thickness(0d),
                Style = (Style)GetTemplateResource("Style.Core.Label.Default"),
            };
            FormattedString serverAddressText = new FormattedString();
            Span addressSpan = new Span();
            addressSpan.SetBinding(Span.TextProperty, new Binding("ServerAddress"));
            serverAddressText.Spans.Add(addressSpan);
            serverAddressText.Spans.Add(new Span { Text = ":" });
            Span portSpan = new Span();
            portSpan.SetBinding(Span.TextProperty, new Binding("Port"));
            serverAddressText.Spans.Add(portSpan);
            serverAddressLabel.FormattedText = serverAddressText;
            serverInfoLayout.Children.Add(serverAddressLabel);
            grid.Children.Add(serverInfoLayout);

            // Connection state
            StackLayout statusLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The status strip sits in the second row under the name block, sharing the text
            // column.
            Grid.SetRow(statusLayout, 1);
            Grid.SetColumn(statusLayout, 1);

            ActivityIndicator connectingIndicator = new ActivityIndicator
            {
                HeightRequest = 42d,
                WidthRequest = 42d,
                Style = (Style)GetTemplateResource("Style.Core.ActivityIndicator.Default"),
            };
            // The spinner runs only while the item reports IsConnecting.
            connectingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsConnecting"));
            statusLayout.Children.Add(connectingIndicator);

            Label messageIcon = new Label
            {
                Text = MaterialIcons.ServerNetwork,
                FontSize = 18d,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
            };
            nameScope.RegisterName("MessageIcon", messageIcon);
            if (messageIcon.StyleId == null)
                messageIcon.StyleId = "MessageIcon";

            // Icon colour comes from three sources. A green trigger fires for online with
            // authentication succeeded, and a red trigger fires for online with authentication
            // failed. When IsOnline is false, neither trigger matches, so the base setter's theme
            // grey applies.
            Style messageIconStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)GetTemplateResource("Style.Core.Label.Icon.MaterialDesign"),
            };
            messageIconStyle.Triggers.Add(CreateMultiTrigger(Label.TextColorProperty, GetTemplateResource("Green"),
                ("AuthenticationFailed", "False"),
                ("IsOnline", "True")));
            messageIconStyle.Triggers.Add(CreateMultiTrigger(Label.TextColorProperty, GetTemplateResource("Red"),
                ("AuthenticationFailed", "True"),
                ("IsOnline", "True")));
            Setter messageIconColorSetter = new Setter { Property = Label.TextColorProperty };
            // The setter is passed in as the target so the theme binding is created against
            // Setter.Value, giving Gray800 in light theme and Gray200 in dark.
            messageIconColorSetter.Value = CreateThemeBinding(messageIconColorSetter, typeof(Setter).GetProperty(nameof(Setter.Value)), "Gray800", "Gray200");
            messageIconStyle.Setters.Add(messageIconColorSetter);
            messageIcon.Style = messageIconStyle;
            statusLayout.Children.Add(messageIcon);

            Label statusLabel = new Label
            {
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Start,
                LineBreakMode = Microsoft.Maui.LineBreakMode.CharacterWrap,
            };
            Style statusStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)GetTemplateResource("Style.Core.Label.Small"),
            };
            // The three multi-triggers all require IsConnecting False and split on IsOnline and
            // AuthenticationFailed. Offline ignores the authentication value. Online then gives
            // either the online text or the failed-authentication text.
            statusStyle.Triggers.Add(CreateMultiTrigger(Label.TextProperty, Strings.PrintServerIsOffline,
                ("IsConnecting", "False"),
                ("IsOnline", "False")));
            statusStyle.Triggers.Add(CreateMultiTrigger(Label.TextProperty, Strings.PrintServerIsOnline,
                ("IsConnecting", "False"),
                ("IsOnline", "True"),
                ("AuthenticationFailed", "False")));
            statusStyle.Triggers.Add(CreateMultiTrigger(Label.TextProperty, Strings.PrintServerOnlineButAuthenticationFailed,
                ("IsConnecting", "False"),
                ("IsOnline", "True"),
                ("AuthenticationFailed", "True")));
            // The connecting text is kept apart from the others because each multi-trigger demands
            // IsConnecting False. With IsConnecting True, only this trigger can set Text, for
            // example while IsOnline is also True.
            DataTrigger connectingTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsConnecting"),
                Value = "True",
            };
            connectingTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Strings.PrintServerIsConnectingDots });
            statusStyle.Triggers.Add(connectingTrigger);
            Setter statusColorSetter = new Setter { Property = Label.TextColorProperty };
            statusColorSetter.Value = CreateThemeBinding(statusColorSetter, typeof(Setter).GetProperty(nameof(Setter.Value)), "Gray800", "Gray200");
            statusStyle.Setters.Add(statusColorSetter);
            statusLabel.Style = statusStyle;
            statusLayout.Children.Add(statusLabel);
            grid.Children.Add(statusLayout);

            // Refresh button
            Button refreshButton = new Button();
            // IsEnabled follows IsConnecting through a resource converter, looked up like the
            // styles; a missing key yields a null converter.
            refreshButton.SetBinding(VisualElement.IsEnabledProperty, new Binding(
                "IsConnecting",
                converter: (IValueConverter)GetTemplateResource("BooleanReverseVisibilityConverter")));
            Grid.SetColumn(refreshButton, 2);
            Grid.SetRowSpan(refreshButton, 2);
            refreshButton.Style = (Style)GetTemplateResource("Style.Core.Button.Icon.MaterialDesign");
            // The command is taken from the binding context of the nearest enclosing SfListView,
            // not from the item. The "." parameter hands the item itself to that command.
            refreshButton.SetBinding(Button.CommandProperty, new Binding(
                "BindingContext.RefreshItemCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Syncfusion.Maui.ListView.SfListView), 1)));
            refreshButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            refreshButton.Text = MaterialIcons.Reload;
            refreshButton.Background = Brush.Transparent;
            // A dynamic resource keeps the icon colour updated if PrimaryColor is replaced at run
            // time.
            refreshButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
            grid.Children.Add(refreshButton);

            return grid;
        }

        /// <summary>
        /// Looks up the key in this dictionary first, then in the current application's resources,
        /// and returns null when neither has it or no application resources exist.
        /// </summary>
        private object GetTemplateResource(string key)
        {
            if (TryGetValue(key, out object value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// Resolves both keys through GetTemplateResource, so a missing key leaves that theme's
        /// value null. It then asks the AppThemeBinding extension for a binding, supplying the
        /// target object and property through a service provider as the extension expects.
        /// </summary>
        private BindingBase CreateThemeBinding(object target, object property, string lightKey, string darkKey)
        {
            AppThemeBindingExtension themeBinding = new AppThemeBindingExtension
            {
                Light = GetTemplateResource(lightKey),
                Dark = GetTemplateResource(darkKey),
            };
            XamlServiceProvider services = new XamlServiceProvider();
            services.Add(typeof(IProvideValueTarget), new ValueTargetProvider(target, property));
            return ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(services);
        }

        /// <summary>
        /// Every condition must hold at once for the setter to apply. Each tuple binds Path on the
        /// label's context and compares it with the Value string, and the trigger always targets
        /// Label.
        /// </summary>
        private static MultiTrigger CreateMultiTrigger(BindableProperty property, object value, params (string Path, string Value)[] conditions)
        {
            MultiTrigger trigger = new MultiTrigger(typeof(Label));
            foreach ((string path, string expected) in conditions)
            {
                trigger.Conditions.Add(new BindingCondition { Binding = new Binding(path), Value = expected });
            }
            // Exactly one setter is added, setting the given property to the given value while all
            // conditions match.
            trigger.Setters.Add(new Setter { Property = property, Value = value });
            return trigger;
        }
    }
}
#pragma warning restore
