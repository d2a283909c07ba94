/*
 * Builds the LexOffice sync settings page in code, with bindings resolved against the page's
 * binding context; sync options show only when EnableSync is true.
 */
using TelmeNia.Shared.Controls;
using TelmeNia.Shared.FontIcons;
using TelmeNia.Shared.Syncfusion.FontIcons;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels.Settings;
using Syncfusion.Maui.Core;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsSynchronizationLexOfficePage : ContentPage
{
    /// <summary>
    /// The manual sync actions show only while AccessTokenValid is true.
    /// </summary>
    private void InitializeComponent()
    {
        static object Resource(string key) => Application.Current.Resources[key];
        static Style StyleOf(string key) => (Style)Resource(key);
        static ColumnDefinitionCollection SettingColumns(GridLength last) =>
            new(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(last));

        Title = Strings.SettingsLexOffice;
        Style = StyleOf("Style.Core.ContentPage.Default");

        // Account creation and license
        TapAnimationGrid createAccountGrid = new()
        {
            Style = StyleOf("Style.Core.Grid.Default"),
            ColumnDefinitions = SettingColumns(GridLength.Auto),
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto)),
        };
        createAccountGrid.SetBinding(TapAnimationGrid.CommandProperty, new Binding("OpenLexRefLinkCommand"));
        createAccountGrid.Add(new Label
        {
            Margin = new Thickness(16, 0, 0, 0),
            Style = StyleOf("Style.Core.Label.IconSettings.MaterialDesign"),
            Text = MaterialIcons.AccountPlusOutline,
        });
        createAccountGrid.Add(new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Style = StyleOf("Style.Core.Label.Settings"),
            Text = Strings.SettingsTabLexOfficeCreateAccount,
        }, 1, 0);
        createAccountGrid.Add(new Label
        {
            Style = StyleOf("Style.Core.Label.Icon"),
            Text = SyncfusionIcons.Next,
        }, 2, 0);
        Label affiliateNoteLabel = new()
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Margin = new Thickness(16, 2, 0, 2),
            Style = StyleOf("Style.Core.Label.VerySmall"),
            Text = Strings.NotesAffiliateLink,
        };
        Grid.SetColumnSpan(affiliateNoteLabel, 3);
        createAccountGrid.Add(affiliateNoteLabel, 0, 1);

        TapAnimationGrid licenseGrid = new()
        {
            Style = StyleOf("Style.Core.Grid.Default"),
            ColumnDefinitions = SettingColumns(GridLength.Auto),
        };
        licenseGrid.SetBinding(TapAnimationGrid.CommandProperty, new Binding("OpenLicensePageCommand"));
        licenseGrid.Add(new Label
        {
            Margin = new Thickness(16, 0, 0, 0),
            Style = StyleOf("Style.Core.Label.IconSettings.MaterialDesign"),
            Text = MaterialIcons.License,
        });
        licenseGrid.Add(new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Style = StyleOf("Style.Core.Label.Settings"),
            Text = Strings.SettingsTabLexOfficeLicense,
        }, 1, 0);
        licenseGrid.Add(new Label
        {
            Style = StyleOf("Style.Core.Label.Icon"),
            Text = SyncfusionIcons.Next,
        }, 2, 0);

        Border accountBorder = new()
        {
            Style = StyleOf("Style.Core.Border.Settings"),
            Content = new VerticalStackLayout
            {
                Spacing = 0,
                Children = { createAccountGrid, licenseGrid },
            },
        };

        // Enable sync
        Grid enableSyncGrid = new()
        {
            Style = StyleOf("Style.Core.Grid.Default"),
            ColumnDefinitions = SettingColumns(new GridLength(80)),
        };
        enableSyncGrid.Add(new Label
        {
            Margin = new Thickness(16, 0, 0, 0),
            Style = StyleOf("Style.Core.Label.IconSettings.MaterialDesign"),
            Text = MaterialIcons.AccountSyncOutline,
        });
        enableSyncGrid.Add(new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Style = StyleOf("Style.Core.Label.Settings"),
            Text = Strings.SettingsTabSynchronizationEnableSync,
        }, 1, 0);
        Switch enableSyncSwitch = new();
        enableSyncSwitch.SetBinding(Switch.IsToggledProperty, new Binding("EnableSync"));
        enableSyncGrid.Add(enableSyncSwitch, 2, 0);

        // Access token
        Button scanTokenButton = new()
        {
            Text = MaterialIcons.QrcodeScan,
        };
        scanTokenButton.SetBinding(Button.CommandProperty, new Binding("ScanTokenBarcodeCommand"));
        scanTokenButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
        scanTokenButton.Style = StyleOf("Style.Core.Button.Icon.Transparent.MaterialDesign");
        scanTokenButton.Margin = new Thickness(0);

        Entry accessTokenEntry = new()
        {
            IsPassword = true,
            ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
        };
        accessTokenEntry.SetBinding(VisualElement.BackgroundProperty, new Binding("Background",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SfTextInputLayout))));
        accessTokenEntry.SetBinding(Entry.TextProperty, new Binding("AccessToken", BindingMode.TwoWay));

        SfTextInputLayout accessTokenLayout = new()
        {
            Margin = new Thickness(16, 4, 16, 0),
            Hint = Strings.SettingsLexOfficeAccessToken,
            EnablePasswordVisibilityToggle = true,
            LeadingView = new Label
            {
                Style = StyleOf("Style.Core.Label.Icon.MaterialDesign.TextInputLayout"),
                Text = MaterialIcons.AccountKeyOutline,
            },
            TrailingView = scanTokenButton,
            Content = accessTokenEntry,
        };

        // Sync options
        Grid autoSyncGrid = new()
        {
            Style = StyleOf("Style.Core.Grid.Default"),
            ColumnDefinitions = SettingColumns(new GridLength(80)),
        };
        autoSyncGrid.Add(new Label
        {
            Margin = new Thickness(16, 0, 0, 0),
            Style = StyleOf("Style.Core.Label.IconSettings.MaterialDesign"),
            Text = MaterialIcons.SyncCircle,
        });
        autoSyncGrid.Add(new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Style = StyleOf("Style.Core.Label.Settings"),
            Text = Strings.SettingsTabLexSyncAutomaticallyOnStartup,
        }, 1, 0);
        Switch autoSyncSwitch = new();
        autoSyncSwitch.SetBinding(Switch.IsToggledProperty, new Binding("AutoSyncOnStartup"));
        autoSyncGrid.Add(autoSyncSwitch, 2, 0);

        Grid syncCustomersGrid = new()
        {
            Style = StyleOf("Style.Core.Grid.Default"),
            ColumnDefinitions = SettingColumns(new GridLength(80)),
        };
        syncCustomersGrid.Add(new Label
        {
            Margin = new Thickness(16, 0, 0, 0),
            Style = StyleOf("Style.Core.Label.IconSettings.MaterialDesign"),
            Text = MaterialIcons.SyncCircle,
        });
        syncCustomersGrid.Add(new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Style = StyleOf("Style.Core.Label.Settings"),
            Text = Strings.SettingsTabLexOfficeSyncCustomers,
        }, 1, 0);
        Switch syncCustomersSwitch = new()
        {
            Style = StyleOf("Style.Core.Switch.Default"),
        };
        syncCustomersSwitch.SetBinding(Switch.IsToggledProperty, new Binding("SyncCustomers"));
        syncCustomersGrid.Add(syncCustomersSwitch, 2, 0);

        Grid syncVendorsGrid = new()
        {
            Style = StyleOf("Style.Core.Grid.Default"),
            ColumnDefinitions = SettingColumns(new GridLength(80)),
        };
        syncVendorsGrid.Add(new Label
        {
            Margin = new Thickness(16, 0, 0, 0),
            Style = StyleOf("Style.Core.Label.IconSettings.MaterialDesign"),
            Text = MaterialIcons.SyncCircle,
        });
        syncVendorsGrid.Add(new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Style = StyleOf("Style.Core.Label.Settings"),
            Text = Strings.SettingsTabLexOfficeSyncVendors,
        }, 1, 0);
        Switch syncVendorsSwitch = new()
        {
            Style = StyleOf("Style.Core.Switch.Default"),
        };
        syncVendorsSwitch.SetBinding(Switch.IsToggledProperty, new Binding("SyncVendors"));
        syncVendorsGrid.Add(syncVendorsSwitch, 2, 0);

        Border settingsBorder = new()
        {
            Style = StyleOf("Style.Core.Border.Settings"),
            Content = new VerticalStackLayout
            {
                Spacing = 0,
                Children = { accessTokenLayout, autoSyncGrid, syncCustomersGrid, syncVendorsGrid },
            },
        };

        Label syncHeaderLabel = new()
        {
            Text = Strings.Sync,
            HorizontalTextAlignment = TextAlignment.Center,
            Style = StyleOf("Style.Core.Label.Settings"),
        };

        // Manual sync actions
        TapAnimationGrid syncAllGrid = new()
        {
            Style = StyleOf("Style.Core.TapAnimationGrid.Default"),
        };
        syncAllGrid.SetBinding(TapAnimationGrid.CommandProperty, new Binding("SyncAllActiveCommand"));
        syncAllGrid.SetValue(TapAnimationGrid.TappedProperty, false);
        syncAllGrid.ColumnDefinitions = SettingColumns(GridLength.Auto);
        syncAllGrid.Add(new Label
        {
            Margin = new Thickness(16, 0, 0, 0),
            Style = StyleOf("Style.Core.Label.IconSettings.MaterialDesign"),
            Text = MaterialIcons.SyncCircle,
        });
        syncAllGrid.Add(new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Style = StyleOf("Style.Core.Label.Settings"),
            Text = Strings.SyncAllActiveElementsNow,
        }, 1, 0);
        syncAllGrid.Add(new Label
        {
            Style = StyleOf("Style.Core.Label.Icon.MaterialDesign"),
            Text = MaterialIcons.AccountSyncOutline,
        }, 2, 0);

        TapAnimationGrid syncCustomersNowGrid = new()
        {
            Style = StyleOf("Style.Core.TapAnimationGrid.Default"),
        };
        syncCustomersNowGrid.SetBinding(TapAnimationGrid.CommandProperty, new Binding("SynchronizeCustomersCommand"));
        syncCustomersNowGrid.SetValue(TapAnimationGrid.TappedProperty, false);
        syncCustomersNowGrid.ColumnDefinitions = SettingColumns(GridLength.Auto);
        syncCustomersNowGrid.Add(new Label
        {
            Margin = new Thickness(16, 0, 0, 0),
            Style = StyleOf("Style.Core.Label.IconSettings.MaterialDesign"),
            Text = MaterialIcons.SyncCircle,
        });
        syncCustomersNowGrid.Add(new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Style = StyleOf("Style.Core.Label.Settings"),
            Text = Strings.SyncCustomersNow,
        }, 1, 0);
        syncCustomersNowGrid.Add(new Label
        {
            Style = StyleOf("Style.Core.Label.Icon.MaterialDesign"),
            Text = MaterialIcons.AccountSyncOutline,
        }, 2, 0);

        TapAnimationGrid syncVendorsNowGrid = new()
        {
            Style = StyleOf("Style.Core.TapAnimationGrid.Default"),
        };
        syncVendorsNowGrid.SetBinding(TapAnimationGrid.CommandProperty, new Binding("SynchronizeVendorsCommand"));
        syncVendorsNowGrid.SetValue(TapAnimationGrid.TappedProperty, false);
        syncVendorsNowGrid.ColumnDefinitions = SettingColumns(GridLength.Auto);
        syncVendorsNowGrid.Add(new Label
        {
            Margin = new Thickness(16, 0, 0, 0),
            Style = StyleOf("Style.Core.Label.IconSettings.MaterialDesign"),
            Text = MaterialIcons.Factory,
        });
        syncVendorsNowGrid.Add(new Label
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Style = StyleOf("Style.Core.Label.Settings"),
            Text = Strings.SyncVendorsNow,
        }, 1, 0);
        syncVendorsNowGrid.Add(new Label
        {
            Style = StyleOf("Style.Core.Label.Icon.MaterialDesign"),
            Text = MaterialIcons.AccountSyncOutline,
        }, 2, 0);

        Border syncActionsBorder = new()
        {
            Style = StyleOf("Style.Core.Border.Settings"),
            Content = new VerticalStackLayout
            {
                Spacing = 0,
                Children = { syncAllGrid, syncCustomersNowGrid, syncVendorsNowGrid },
            },
        };
        syncActionsBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("AccessTokenValid"));

        VerticalStackLayout syncSettingsLayout = new()
        {
            Spacing = 0,
            Children = { settingsBorder, syncHeaderLabel, syncActionsBorder },
        };
        syncSettingsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("EnableSync"));

        ScrollView scrollView = new()
        {
            Content = new VerticalStackLayout
            {
                Spacing = 0,
                Children = { accountBorder, enableSyncGrid, syncSettingsLayout },
            },
        };

        // Footer with sync button
        Style syncButtonStyle = new(typeof(Button))
        {
            BasedOn = StyleOf("Style.Core.Button.RoundedLong"),
        };
        MultiTrigger syncingTrigger = new(typeof(Button));
        syncingTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsSyncing"), Value = "True" });
        syncingTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = Strings.SyncincElements });
        syncButtonStyle.Triggers.Add(syncingTrigger);
        syncButtonStyle.Setters.Add(new Setter { Property = Button.TextProperty, Value = Strings.ButtonSyncNow });

        Button syncButton = new()
        {
            Margin = new Thickness(20, 12, 20, 12),
        };
        syncButton.SetBinding(Button.CommandProperty, new Binding("SyncAllActiveCommand"));
        syncButton.Style = syncButtonStyle;

        VerticalStackLayout footerLayout = new();
        footerLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("RestartRequired"));
        footerLayout.SetAppTheme(VisualElement.BackgroundProperty, Resource("Gray100"), Resource("Gray900"));
        footerLayout.Add(new BoxView());
        footerLayout.Add(syncButton);

        Grid rootGrid = new()
        {
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto)),
        };
        rootGrid.Add(scrollView);
        rootGrid.Add(footerLayout, 0, 1);

        SfBusyIndicator busyIndicator = new();
        busyIndicator.SetBinding(SfBusyIndicator.IsRunningProperty, new Binding("IsBusy"));
        busyIndicator.Style = StyleOf("Style.Syncfusion.SfBusyIndicator.Loading");
        busyIndicator.Content = rootGrid;

        Content = busyIndicator;
    }
}
