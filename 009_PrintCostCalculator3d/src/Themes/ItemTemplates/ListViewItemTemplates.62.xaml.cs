/*
 * Builds, in code, the visual tree for one list row showing a server's name, address and port and
 * its connection state, with a refresh button. LoadDataTemplate creates a three-column, two-row
 * Grid and fills it with bound controls. Styles with triggers pick the status text and icon colour
 * from the row's IsConnecting, IsOnline and AuthenticationFailed values. Resource resolves keys
 * against `root` first and then the application resources. ThemeBinding and SetterValueTarget let
 * an AppThemeBindingExtension produce a light/dark binding for a Setter outside XAML.
 */
using System;
using System.Collections.Generic;
using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using PrintCostCalculator3d.Resources.Localization;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;

namespace PrintCostCalculator3d.Themes.ItemTemplates
{
    public partial class ListViewItemTemplates : ResourceDictionary
    {
        private sealed partial class ahz
        {
            /// <summary>
            /// Returns a new Grid on each call, so every row gets its own controls, name scope and
            /// style instances. Resource keys are resolved once here and never re-read, except
            /// PrimaryColor on the refresh button, which is attached as a dynamic resource.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                var nameScope = new NameScope();
                // The scope is attached before any names are registered so that lookups of "Grid"
                // and "MessageIcon" from this row resolve within the row.
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("Grid", grid);
                // Sets a StyleId only when none is set, so the control can still be identified by
                // its registered name.
                if (grid.StyleId == null)
                {
                    grid.StyleId = "Grid";
                }

                var messageIcon = new Label();
                ((INameScope)nameScope).RegisterName("MessageIcon", messageIcon);
                if (messageIcon.StyleId == null)
                {
                    messageIcon.StyleId = "MessageIcon";
                }

                // Layout: column 0 (32) holds the checkbox, column 1 (star) the text, column 2
                // (50) the refresh button. Row 0 takes the remaining height and row 1 is fixed at
                // 60 for the status line.
                grid.Padding = new Thickness(16d, 12d);
                grid.ColumnSpacing = 16d;
                grid.RowSpacing = 2d;
                grid.ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(32d)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(50d)));
                grid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(60d)));

                // Selection
                var checkBox = new SfCheckBox();
                // Spans both rows so the checkbox sits beside the whole text block.
                Grid.SetRowSpan(checkBox, 2);
                // Disabled so the box only reflects selection and cannot be toggled on its own.
                // The TwoWay binding reads IsSelected from the nearest ListViewItem ancestor.
                checkBox.IsEnabled = false;
                checkBox.SetBinding(SfCheckBox.IsCheckedProperty, new Binding(
                    "IsSelected",
                    BindingMode.TwoWay,
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ListViewItem), 1)));
                grid.Children.Add(checkBox);

                // Name and address
                var nameStack = new StackLayout();
                Grid.SetColumn(nameStack, 1);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, new Binding("ServerName"));
                nameLabel.HorizontalTextAlignment = TextAlignment.Start;
                nameLabel.LineBreakMode = LineBreakMode.WordWrap;
                nameLabel.Margin = new Thickness(0d);
                nameLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Medium"));
                nameStack.Children.Add(nameLabel);

                var addressLabel = new Label();
                addressLabel.HorizontalTextAlignment = TextAlignment.Start;
                addressLabel.LineBreakMode = LineBreakMode.WordWrap;
                addressLabel.Margin = new Thickness(0d);
                addressLabel.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Label.Default"));
                // The three spans render as one line. For ServerAddress "host" and Port 8080 the
                // label shows "host:8080".
                var address = new FormattedString();
                var addressSpan = new Span();
                addressSpan.SetBinding(Span.TextProperty, new Binding("ServerAddress"));
                address.Spans.Add(addressSpan);
                address.Spans.Add(new Span { Text = ":" });
                var portSpan = new Span();
                portSpan.SetBinding(Span.TextProperty, new Binding("Port"));
                address.Spans.Add(portSpan);
                addressLabel.FormattedText = address;
                nameStack.Children.Add(addressLabel);
                grid.Children.Add(nameStack);

                // Connection state
                var statusStack = new StackLayout();
                Grid.SetRow(statusStack, 1);
                Grid.SetColumn(statusStack, 1);
                statusStack.Orientation = StackOrientation.Horizontal;

                var activityIndicator = new ActivityIndicator();
                activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsConnecting"));
                activityIndicator.HeightRequest = 42d;
                activityIndicator.WidthRequest = 42d;
                activityIndicator.SetValue(VisualElement.StyleProperty, Resource("Style.Core.ActivityIndicator.Default"));
                statusStack.Children.Add(activityIndicator);

                // The icon glyph is fixed; only its colour changes with the state triggers below.
                messageIcon.Text = MaterialIcons.ServerNetwork;
                messageIcon.FontSize = 18d;
                messageIcon.VerticalTextAlignment = TextAlignment.Center;
                messageIcon.HorizontalTextAlignment = TextAlignment.Start;

                var iconStyle = new Style(typeof(Label))
                {
                    BasedOn = (Style)Resource("Style.Core.Label.Icon.MaterialDesign"),
                };
                // Green when online and authenticated, red when online but authentication failed.
                // In any other state, including offline, the theme-based grey setter below
                // applies.
                iconStyle.Triggers.Add(new MultiTrigger(typeof(Label))
                {
                    Conditions =
                    {
                        Condition("AuthenticationFailed", "False"),
                        Condition("IsOnline", "True"),
                    },
                    Setters =
                    {
                        new Setter { Property = Label.TextColorProperty, Value = Resource("Green") },
                    },
                });
                iconStyle.Triggers.Add(new MultiTrigger(typeof(Label))
                {
                    Conditions =
                    {
                        Condition("AuthenticationFailed", "True"),
                        Condition("IsOnline", "True"),
                    },
                    Setters =
                    {
                        new Setter { Property = Label.TextColorProperty, Value = Resource("Red") },
                    },
                });
                var iconColorSetter = new Setter { Property = Label.TextColorProperty };
                // Grey800 in the light theme and Gray200 in the dark theme. It is a base style
                // setter, so the triggers above override it while they match.
                iconColorSetter.Value = ThemeBinding(iconColorSetter, Resource("Gray800"), Resource("Gray200"));
                iconStyle.Setters.Add(iconColorSetter);
                messageIcon.Style = iconStyle;
                statusStack.Children.Add(messageIcon);

                var statusLabel = new Label();
                statusLabel.VerticalTextAlignment = TextAlignment.Center;
                statusLabel.HorizontalTextAlignment = TextAlignment.Start;
                statusLabel.LineBreakMode = LineBreakMode.CharacterWrap;

                var statusStyle = new Style(typeof(Label))
                {
                    BasedOn = (Style)Resource("Style.Core.Label.Small"),
                };
                // The three multi-triggers require IsConnecting False and differ on IsOnline and
                // AuthenticationFailed, so at most one matches. Offline does not check
                // AuthenticationFailed, so an offline server reads as offline whatever its
                // authentication state.
                statusStyle.Triggers.Add(new MultiTrigger(typeof(Label))
                {
                    Conditions =
                    {
                        Condition("IsConnecting", "False"),
                        Condition("IsOnline", "False"),
                    },
                    Setters =
                    {
                        new Setter { Property = Label.TextProperty, Value = Strings.PrintServerIsOffline },
                    },
                });
                statusStyle.Triggers.Add(new MultiTrigger(typeof(Label))
                {
                    Conditions =
                    {
                        Condition("IsConnecting", "False"),
                        Condition("IsOnline", "True"),
                        Condition("AuthenticationFailed", "False"),
                    },
                    Setters =
                    {
                        new Setter { Property = Label.TextProperty, Value = Strings.PrintServerIsOnline },
                    },
                });
                statusStyle.Triggers.Add(new MultiTrigger(typeof(Label))
                {
                    Conditions =
                    {
                        Condition("IsConnecting", "False"),
                        Condition("IsOnline", "True"),
                        Condition("AuthenticationFailed", "True"),
                    },
                    Setters =
                    {
                        new Setter { Property = Label.TextProperty, Value = Strings.PrintServerOnlineButAuthenticationFailed },
                    },
                });
                // Added last and the only trigger that matches while IsConnecting is True. The
                // multi-triggers above all require IsConnecting False, so the "connecting" text
                // never competes with them.
                statusStyle.Triggers.Add(new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsConnecting"),
                    Value = "True",
                    Setters =
                    {
                        new Setter { Property = Label.TextProperty, Value = Strings.PrintServerIsConnectingDots },
                    },
                });
                var statusColorSetter = new Setter { Property = Label.TextColorProperty };
                statusColorSetter.Value = ThemeBinding(statusColorSetter, Resource("Gray800"), Resource("Gray200"));
                statusStyle.Setters.Add(statusColorSetter);
                statusLabel.Style = statusStyle;
                statusStack.Children.Add(statusLabel);
                grid.Children.Add(statusStack);

                // Refresh
                var refreshButton = new Button();
                // Ties the button's enabled state to IsConnecting through the converter found
                // under this key.
                refreshButton.SetBinding(VisualElement.IsEnabledProperty, new Binding(
                    "IsConnecting",
                    converter: (IValueConverter)Resource("BooleanReverseVisibilityConverter")));
                Grid.SetColumn(refreshButton, 2);
                Grid.SetRowSpan(refreshButton, 2);
                refreshButton.SetValue(VisualElement.StyleProperty, Resource("Style.Core.Button.Icon.MaterialDesign"));
                // The command comes from the BindingContext of the nearest SfListView ancestor
                // rather than from the row item. The "." parameter passes the row's own bound
                // item, so the command knows which server to refresh.
                refreshButton.SetBinding(Button.CommandProperty, new Binding(
                    "BindingContext.RefreshItemCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SfListView), 1)));
                refreshButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                refreshButton.Text = MaterialIcons.Reload;
                refreshButton.Background = Brush.Transparent;
                // A dynamic resource, unlike the other Resource lookups, so the colour follows
                // later changes to PrimaryColor.
                refreshButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
                grid.Children.Add(refreshButton);

                return grid;
            }

            /// <summary>
            /// Builds one condition of a MultiTrigger. The string value is matched against the
            /// value at the bound path on the row's binding context.
            /// </summary>
            static BindingCondition Condition(string path, string value) =>
                new BindingCondition { Binding = new Binding(path), Value = value };

            /// <summary>
            /// Calls the markup extension directly. Passing a SetterValueTarget tells it the
            /// binding is meant for the setter's Value property, as a XAML parser would when it
            /// meets the extension inside a Setter.
            /// </summary>
            static BindingBase ThemeBinding(Setter setter, object light, object dark)
            {
                var extension = new AppThemeBindingExtension { Light = light, Dark = dark };
                return ((IMarkupExtension<BindingBase>)extension).ProvideValue(new SetterValueTarget(setter));
            }

            /// <summary>
            /// Searches `root` first when it is a ResourceDictionary, then the application's
            /// resources. If neither holds the key it throws KeyNotFoundException, so a missing
            /// style or colour key stops the whole row from being built.
            /// </summary>
            object Resource(string key)
            {
                if (root is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                {
                    return value;
                }
                // The null-conditional operator lets the lookup run with no current Application;
                // it then falls through to the exception.
                if (Application.Current?.Resources is ResourceDictionary appResources && appResources.TryGetValue(key, out value))
                {
                    return value;
                }
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            /// <summary>
            /// A minimal service provider that answers only IProvideValueTarget. Every other
            /// service request gets null.
            /// </summary>
            sealed class SetterValueTarget : IServiceProvider, IProvideValueTarget
            {
                public SetterValueTarget(Setter setter)
                {
                    TargetObject = setter;
                    // Reflection handle for Setter.Value, reported to the extension as the
                    // property being assigned.
                    TargetProperty = typeof(Setter).GetProperty(nameof(Setter.Value));
                }

                public object TargetObject { get; }

                public object TargetProperty { get; }

                public object GetService(Type serviceType) =>
                    serviceType == typeof(IProvideValueTarget) ? this : null;
            }
        }
    }
}
