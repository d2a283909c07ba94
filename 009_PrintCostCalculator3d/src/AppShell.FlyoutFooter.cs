using TelmeNia.Shared.FontIcons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;
using System;
using System.Collections.Generic;

namespace PrintCostCalculator3d
{
    public partial class AppShell : Shell
    {
        private sealed partial class FlyoutFooterTemplateLoader
        {
            /// <summary>
            /// Builds a new element tree on every call, so each use of the template gets its own
            /// controls and bindings. It depends on every resource key used below resolving.
            /// Otherwise GetStaticResource throws and no view is returned.
            /// </summary>
            internal object LoadDataTemplate()
            {
                ContentView content = new();
                // SetAppTheme takes the light-theme value first and the dark-theme value second,
                // so the footer switches background when the system theme changes without any code
                // here running again.
                content.SetAppTheme<object>(VisualElement.BackgroundProperty, GetStaticResource("Gray50"), GetStaticResource("Gray900"));

                // The bottom margin is 24 on iOS and 8 on every other platform.
                VerticalStackLayout layout = new()
                {
                    Margin = DeviceInfo.Platform == DevicePlatform.iOS ? new Thickness(0, 0, 0, 24) : new Thickness(0, 0, 0, 8)
                };

                BoxView separator = new();
                // The separator gets no explicit size here, so its thickness and width come from
                // BoxView defaults and the stack's layout.
                separator.SetAppTheme<object>(VisualElement.BackgroundProperty, GetStaticResource("Gray100"), GetStaticResource("Gray800"));
                layout.Children.Add(separator);

                Label latestVersionLabel = new()
                {
                    Text = Strings.YouAreUsingTheLatestVersion,
                    Margin = new Thickness(4),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)GetStaticResource("Style.Core.Label.Small"),
                    FontSize = (double)GetStaticResource("SmallTextSize")
                };
                // The reverse converter turns IsUpdateAvailable into its opposite, so this label
                // shows only while no update is flagged. It pairs with updateLabel below, which
                // binds the same property directly, so exactly one of the two is visible.
                latestVersionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(AppShellViewModel.IsUpdateAvailable),
                    converter: (IValueConverter)GetStaticResource("BooleanReverseVisibilityConverter")));
                layout.Children.Add(latestVersionLabel);

                Label updateLabel = new()
                {
                    Margin = new Thickness(4),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)GetStaticResource("Style.Core.Label.Link"),
                    FontSize = (double)GetStaticResource("SmallTextSize")
                };
                updateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(AppShellViewModel.IsUpdateAvailable)));
                // Tapping the label runs DownloadUpdateCommand. A label has no command of its own,
                // so the gesture recognizer carries the binding.
                TapGestureRecognizer downloadUpdateTap = new() { NumberOfTapsRequired = 1 };
                downloadUpdateTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(AppShellViewModel.DownloadUpdateCommand)));
                updateLabel.GestureRecognizers.Add(downloadUpdateTap);
                // The version number is a separately bound span so the rest of the formatted text
                // can stay fixed. The result reads, for example, icon, "Update available (", the
                // latest version, ")".
                Span latestVersionSpan = new();
                latestVersionSpan.SetBinding(Span.TextProperty, new Binding(nameof(AppShellViewModel.LatestVersion)));
                updateLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            // Icon spans need the MaterialDesignIcons font family. Without it the
                            // glyph string renders in the label's normal font.
                            Text = MaterialIcons.DownloadOutline,
                            FontFamily = (string)GetStaticResource("MaterialDesignIcons")
                        },
                        new Span
                        {
                            Text = " "
                        },
                        new Span
                        {
                            Text = Strings.UpdateAvailable
                        },
                        new Span
                        {
                            Text = " ("
                        },
                        latestVersionSpan,
                        new Span
                        {
                            Text = ")"
                        }
                    }
                };
                layout.Children.Add(updateLabel);

                Border accountPanel = new()
                {
                    Margin = new Thickness(8, 4),
                    Style = (Style)GetStaticResource("Style.Core.Border.MinimalPanelCardView")
                };
                accountPanel.SetAppTheme<object>(VisualElement.BackgroundProperty, GetStaticResource("Gray100"), GetStaticResource("Gray850"));

                // A star, auto, star column layout with the button row in the middle column keeps
                // the row centered however wide the flyout is.
                Grid panelGrid = new()
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star))
                };

                HorizontalStackLayout buttonRow = new();
                Grid.SetColumn(buttonRow, 1);

                // Local helper that gives every icon button the same transparent icon style and
                // zero margin. It binds Command to the view-model member named by commandPath.
                Button CreateIconButton(string icon, string commandPath)
                {
                    Button button = new()
                    {
                        Margin = new Thickness(0),
                        Style = (Style)GetStaticResource("Style.Core.Button.IconSmall.Transparent.MaterialDesign"),
                        Text = icon
                    };
                    button.SetBinding(Button.CommandProperty, new Binding(commandPath));
                    return button;
                }

                Button accountButton = CreateIconButton(MaterialIcons.Account, nameof(AppShellViewModel.ShowFirebaseAccountCommand));
                // The account button is created disabled. It still takes up space in the row and
                // still has its command binding.
                accountButton.IsEnabled = false;
                buttonRow.Children.Add(accountButton);

                Button licenseButton = CreateIconButton(MaterialIcons.AccountKey, nameof(AppShellViewModel.ShowLicenseDetailsPageCommand));
                licenseButton.IsEnabled = false;
                buttonRow.Children.Add(licenseButton);

                Button shopButton = CreateIconButton(MaterialIcons.Shopping, nameof(AppShellViewModel.OpenShopPageCommand));
                // Hidden on WinUI only and shown on every other platform.
                shopButton.IsVisible = DeviceInfo.Platform != DevicePlatform.WinUI;
                buttonRow.Children.Add(shopButton);

                Button restorePurchasesButton = CreateIconButton(MaterialIcons.Reload, nameof(AppShellViewModel.RestorePurchasesCommand));
                // Restore purchases and check for updates both use the Reload icon, but their
                // platform checks do not overlap. Restore shows only on Android and iOS, and check
                // for updates only on WinUI and MacCatalyst. On any given platform at most one of
                // the two reload buttons appears.
                restorePurchasesButton.IsVisible = DeviceInfo.Platform == DevicePlatform.Android || DeviceInfo.Platform == DevicePlatform.iOS;
                buttonRow.Children.Add(restorePurchasesButton);

                Button settingsButton = CreateIconButton(MaterialIcons.Cog, nameof(AppShellViewModel.ShowSettingsCommand));
                buttonRow.Children.Add(settingsButton);

                Button checkForUpdatesButton = CreateIconButton(MaterialIcons.Reload, nameof(AppShellViewModel.CheckForUpdatesCommand));
                checkForUpdatesButton.IsVisible = DeviceInfo.Platform == DevicePlatform.WinUI || DeviceInfo.Platform == DevicePlatform.MacCatalyst;
                buttonRow.Children.Add(checkForUpdatesButton);

                // A fixed 16 by 16 size keeps the spinner as small as the icon buttons beside it.
                // It spins only while IsCheckingForUpdates is true.
                ActivityIndicator updateIndicator = new()
                {
                    WidthRequest = 16.0,
                    HeightRequest = 16.0,
                    Style = (Style)GetStaticResource("Style.Core.ActivityIndicator.Default")
                };
                updateIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(AppShellViewModel.IsCheckingForUpdates)));
                buttonRow.Children.Add(updateIndicator);

                // The Grid.SetColumn call on buttonRow takes effect only once the row is a child
                // of panelGrid, and it is added here.
                panelGrid.Children.Add(buttonRow);
                accountPanel.Content = panelGrid;
                layout.Children.Add(accountPanel);

                Label versionLabel = new()
                {
                    Margin = new Thickness(4),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)GetStaticResource("Style.Core.Label.Small")
                };
                // The static "Version - " prefix is followed by the bound Version text, giving for
                // example "Version - " plus whatever string the view model exposes.
                Span versionSpan = new();
                versionSpan.SetBinding(Span.TextProperty, new Binding(nameof(AppShellViewModel.Version)));
                versionLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = Strings.Version
                        },
                        new Span
                        {
                            Text = " - "
                        },
                        versionSpan
                    }
                };
                layout.Children.Add(versionLabel);

                Label openSourceLabel = new()
                {
                    Margin = new Thickness(4),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)GetStaticResource("Style.Core.Label.Link"),
                    FontSize = (double)GetStaticResource("SmallTextSize")
                };
                // The whole link, including its tap gesture, is hidden unless IsOpenSource is
                // true.
                openSourceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(AppShellViewModel.IsOpenSource)));
                TapGestureRecognizer openSourceTap = new() { NumberOfTapsRequired = 1 };
                openSourceTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(AppShellViewModel.OpenGithubProjectPageCommand)));
                openSourceLabel.GestureRecognizers.Add(openSourceTap);
                openSourceLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = Strings.OpenSource
                        },
                        new Span
                        {
                            Text = " - "
                        },
                        new Span
                        {
                            FontFamily = (string)GetStaticResource("MaterialDesignIcons"),
                            Text = MaterialIcons.Github
                        },
                        new Span
                        {
                            Text = " "
                        },
                        new Span
                        {
                            Text = Strings.GitHub
                        }
                    }
                };
                layout.Children.Add(openSourceLabel);

                // Unlike the other links, this label has no visibility binding, so it is always
                // shown. Tapping it runs OpenAuthorPageCommand.
                Label authorLabel = new()
                {
                    Style = (Style)GetStaticResource("Style.Core.Label.Link"),
                    FontSize = (double)GetStaticResource("SmallTextSize"),
                    Margin = new Thickness(4),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                TapGestureRecognizer authorTap = new() { NumberOfTapsRequired = 1 };
                authorTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(AppShellViewModel.OpenAuthorPageCommand)));
                authorLabel.GestureRecognizers.Add(authorTap);
                authorLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = Strings.CreatedBy
                        },
                        new Span
                        {
                            Text = " - "
                        },
                        new Span
                        {
                            Text = " Jordan Miller "
                        },
                        new Span
                        {
                            FontFamily = (string)GetStaticResource("MaterialDesignIcons"),
                            Text = MaterialIcons.Copyright
                        },
                        new Span
                        {
                            Text = " 2025"
                        }
                    }
                };
                layout.Children.Add(authorLabel);

                // The stack becomes the content of the themed ContentView created at the start, so
                // the background color covers the whole footer.
                content.Content = layout;
                return content;
            }

            /// <summary>
            /// Resolves a resource key the way a StaticResource lookup would. The loader's root
            /// element is checked first when it is a VisualElement, then the current application's
            /// resources. The first match wins, so a key defined on the root hides one with the
            /// same key in the application. If neither has the key, it throws KeyNotFoundException
            /// naming the key. Callers cast the returned object directly, so a resource of the
            /// wrong type, such as a size not stored as a double, fails with an
            /// InvalidCastException at the call site.
            /// </summary>
            private object GetStaticResource(string key)
            {
                if (root is VisualElement element && element.Resources.TryGetValue(key, out object value))
                    return value;
                // Application.Current is checked for null so this fallback is skipped rather than
                // throwing a NullReferenceException. In that case the missing key ends in the
                // KeyNotFoundException below.
                if (Application.Current is not null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
