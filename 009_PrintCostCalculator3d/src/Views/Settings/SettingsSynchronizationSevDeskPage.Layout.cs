/*
 * Builds the sync-service settings page in code: a busy indicator wraps a grid whose scrolling top
 * row holds account links, sync switches and the token field, and whose bottom row holds a footer
 * sync button. Controls bind to property and command names, so the page's binding context must
 * supply them. Helpers build three-column rows with icon, text and trailing item in columns 0, 1
 * and 2.
 */
using TelmeNia.Shared.Controls;
using TelmeNia.Shared.FontIcons;
using TelmeNia.Shared.Syncfusion.FontIcons;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Strings = PrintCostCalculator3d.Resources.Localization.Strings;

namespace PrintCostCalculator3d.Views.Settings;

public partial class SettingsSynchronizationSevDeskPage : ContentPage
{
    /// <summary>
    /// The footer button shows the sync-now text by default. A trigger swaps it while IsSyncing
    /// binds to "True".
    /// </summary>
    private void InitializeComponent()
    {
        Title = Strings.SettingsSevDesk;
        Style = FindStaticResource("Style.Core.ContentPage.Default") as Style;

        SfBusyIndicator busyIndicator = new();
        busyIndicator.SetBinding(SfBusyIndicator.IsRunningProperty, "IsBusy");
        busyIndicator.Style = FindStaticResource("Style.Syncfusion.SfBusyIndicator.Loading") as Style;

        Grid rootGrid = new()
        {
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto)),
        };

        VerticalStackLayout mainStack = new() { Spacing = 0d };

        // Account section
        Border accountBorder = new() { Style = FindStaticResource("Style.Core.Border.Settings") as Style };
        VerticalStackLayout accountStack = new() { Spacing = 0d };

        TapAnimationGrid createAccountGrid = new()
        {
            Style = FindStaticResource("Style.Core.Grid.Default") as Style,
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto)),
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto)),
        };
        createAccountGrid.SetBinding(TapAnimationGrid.CommandProperty, "OpenLexRefLinkCommand");
        createAccountGrid.Children.Add(CreateSettingsIconLabel(MaterialIcons.AccountPlusOutline));
        createAccountGrid.Children.Add(CreateSettingsTextLabel(Strings.SettingsTabSevDeskCreateAccount));
        createAccountGrid.Children.Add(CreateTrailingIconLabel("Style.Core.Label.Icon", SyncfusionIcons.Next));
        Label affiliateLabel = new()
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Margin = new Thickness(16d, 2d, 0d, 2d),
            Style = FindStaticResource("Style.Core.Label.VerySmall") as Style,
            Text = Strings.NotesAffiliateLink,
        };
        Grid.SetRow(affiliateLabel, 1);
        Grid.SetColumnSpan(affiliateLabel, 3);
        createAccountGrid.Children.Add(affiliateLabel);
        accountStack.Children.Add(createAccountGrid);

        TapAnimationGrid licenseGrid = new()
        {
            Style = FindStaticResource("Style.Core.Grid.Default") as Style,
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto)),
        };
        licenseGrid.SetBinding(TapAnimationGrid.CommandProperty, "OpenLicensePageCommand");
        licenseGrid.Children.Add(CreateSettingsIconLabel(MaterialIcons.License));
        licenseGrid.Children.Add(CreateSettingsTextLabel(Strings.SettingsTabSevDeskLicense));
        licenseGrid.Children.Add(CreateTrailingIconLabel("Style.Core.Label.Icon", SyncfusionIcons.Next));
        accountStack.Children.Add(licenseGrid);

        accountBorder.Content = accountStack;
        mainStack.Children.Add(accountBorder);

        // Enable sync
        Grid enableSyncGrid = CreateSwitchRowGrid();
        enableSyncGrid.Children.Add(CreateSettingsIconLabel(MaterialIcons.AccountSyncOutline));
        enableSyncGrid.Children.Add(CreateSettingsTextLabel(Strings.SettingsTabSynchronizationEnableSync));
        Switch enableSyncSwitch = new();
        Grid.SetColumn(enableSyncSwitch, 2);
        enableSyncSwitch.SetBinding(Switch.IsToggledProperty, "EnableSync");
        enableSyncGrid.Children.Add(enableSyncSwitch);
        mainStack.Children.Add(enableSyncGrid);

        // Sync settings, only visible when syncing is enabled
        VerticalStackLayout syncStack = new() { Spacing = 0d };
        syncStack.SetBinding(VisualElement.IsVisibleProperty, "EnableSync");

        Border syncSettingsBorder = new() { Style = FindStaticResource("Style.Core.Border.Settings") as Style };
        VerticalStackLayout syncSettingsStack = new() { Spacing = 0d };

        SfTextInputLayout accessTokenLayout = new()
        {
            Margin = new Thickness(16d, 4d, 16d, 0d),
            Hint = Strings.SettingsLexOfficeAccessToken,
            EnablePasswordVisibilityToggle = true,
        };
        Label accessTokenIcon = new()
        {
            Style = FindStaticResource("Style.Core.Label.Icon.MaterialDesign.TextInputLayout") as Style,
            Text = MaterialIcons.AccountKeyOutline,
        };
        accessTokenLayout.LeadingView = accessTokenIcon;

        Button scanTokenButton = new();
        scanTokenButton.SetBinding(Button.CommandProperty, "ScanTokenBarcodeCommand");
        scanTokenButton.Text = MaterialIcons.QrcodeScan;
        scanTokenButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
        scanTokenButton.Style = FindStaticResource("Style.Core.Button.Icon.Transparent.MaterialDesign") as Style;
        scanTokenButton.Margin = new Thickness(0d);
        accessTokenLayout.TrailingView = scanTokenButton;

        Entry accessTokenEntry = new();
        accessTokenEntry.SetBinding(VisualElement.BackgroundProperty, new Binding("Background",
            source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SfTextInputLayout))));
        accessTokenEntry.SetBinding(Entry.TextProperty, "AccessToken", BindingMode.TwoWay);
        accessTokenEntry.IsPassword = true;
        accessTokenEntry.ClearButtonVisibility = ClearButtonVisibility.WhileEditing;
        accessTokenLayout.Content = accessTokenEntry;
        syncSettingsStack.Children.Add(accessTokenLayout);

        Grid autoSyncGrid = CreateSwitchRowGrid();
        autoSyncGrid.Children.Add(CreateSettingsIconLabel(MaterialIcons.SyncCircle));
        autoSyncGrid.Children.Add(CreateSettingsTextLabel(Strings.SettingsTabLexSyncAutomaticallyOnStartup));
        Switch autoSyncSwitch = new();
        Grid.SetColumn(autoSyncSwitch, 2);
        autoSyncSwitch.SetBinding(Switch.IsToggledProperty, "AutoSyncOnStartup");
        autoSyncGrid.Children.Add(autoSyncSwitch);
        syncSettingsStack.Children.Add(autoSyncGrid);

        Grid syncCustomersGrid = CreateSwitchRowGrid();
        syncCustomersGrid.Children.Add(CreateSettingsIconLabel(MaterialIcons.SyncCircle));
        syncCustomersGrid.Children.Add(CreateSettingsTextLabel(Strings.SettingsTabLexOfficeSyncCustomers));
        Switch syncCustomersSwitch = new() { Style = FindStaticResource("Style.Core.Switch.Default") as Style };
        Grid.SetColumn(syncCustomersSwitch, 2);
        syncCustomersSwitch.SetBinding(Switch.IsToggledProperty, "SyncCustomers");
        syncCustomersGrid.Children.Add(syncCustomersSwitch);
        syncSettingsStack.Children.Add(syncCustomersGrid);

        syncSettingsBorder.Content = syncSettingsStack;
        syncStack.Children.Add(syncSettingsBorder);

        Label syncHeaderLabel = new()
        {
            Text = Strings.Sync,
            HorizontalTextAlignment = TextAlignment.Center,
            Style = FindStaticResource("Style.Core.Label.Settings") as Style,
        };
        syncStack.Children.Add(syncHeaderLabel);

        // Manual sync actions, only visible with a valid token
        Border syncActionsBorder = new();
        syncActionsBorder.SetBinding(VisualElement.IsVisibleProperty, "AccessTokenValid");
        syncActionsBorder.Style = FindStaticResource("Style.Core.Border.Settings") as Style;
        VerticalStackLayout syncActionsStack = new() { Spacing = 0d };

        TapAnimationGrid syncAllGrid = new() { Style = FindStaticResource("Style.Core.TapAnimationGrid.Default") as Style };
        syncAllGrid.SetBinding(TapAnimationGrid.CommandProperty, "SyncAllActiveCommand");
        syncAllGrid.SetValue(TapAnimationGrid.TappedProperty, false);
        syncAllGrid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto));
        syncAllGrid.Children.Add(CreateSettingsIconLabel(MaterialIcons.SyncCircle));
        syncAllGrid.Children.Add(CreateSettingsTextLabel(Strings.SyncAllActiveElementsNow));
        syncAllGrid.Children.Add(CreateTrailingIconLabel("Style.Core.Label.Icon.MaterialDesign", MaterialIcons.AccountSyncOutline));
        syncActionsStack.Children.Add(syncAllGrid);

        TapAnimationGrid syncCustomersNowGrid = new() { Style = FindStaticResource("Style.Core.TapAnimationGrid.Default") as Style };
        syncCustomersNowGrid.SetBinding(TapAnimationGrid.CommandProperty, "SynchronizeCustomersCommand");
        syncCustomersNowGrid.SetValue(TapAnimationGrid.TappedProperty, false);
        syncCustomersNowGrid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto));
        syncCustomersNowGrid.Children.Add(CreateSettingsIconLabel(MaterialIcons.SyncCircle));
        syncCustomersNowGrid.Children.Add(CreateSettingsTextLabel(Strings.SyncCustomersNow));
        syncCustomersNowGrid.Children.Add(CreateTrailingIconLabel("Style.Core.Label.Icon.MaterialDesign", MaterialIcons.AccountSyncOutline));
        syncActionsStack.Children.Add(syncCustomersNowGrid);

        syncActionsBorder.Content = syncActionsStack;
        syncStack.Children.Add(syncActionsBorder);
        mainStack.Children.Add(syncStack);

        ScrollView scrollView = new() { Content = mainStack };
        rootGrid.Children.Add(scrollView);

        // Footer with the sync button, shown when a restart is required
        VerticalStackLayout footerStack = new();
        footerStack.SetBinding(VisualElement.IsVisibleProperty, "RestartRequired");
        Grid.SetRow(footerStack, 1);
        Color lightBackground = FindStaticResource("Gray100") as Color;
        Color darkBackground = FindStaticResource("Gray900") as Color;
        footerStack.SetAppTheme<Brush>(VisualElement.BackgroundProperty, new SolidColorBrush(lightBackground), new SolidColorBrush(darkBackground));
        footerStack.Children.Add(new BoxView());

        Button syncNowButton = new() { Margin = new Thickness(20d, 12d, 20d, 12d) };
        syncNowButton.SetBinding(Button.CommandProperty, "SyncAllActiveCommand");
        Style syncNowButtonStyle = new(typeof(Button))
        {
            BasedOn = FindStaticResource("Style.Core.Button.RoundedLong") as Style,
        };
        MultiTrigger syncingTrigger = new(typeof(Button));
        syncingTrigger.Conditions.Add(new BindingCondition
        {
            Binding = new Binding("IsSyncing"),
            Value = "True",
        });
        syncingTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = Strings.SyncincElements });
        syncNowButtonStyle.Triggers.Add(syncingTrigger);
        syncNowButtonStyle.Setters.Add(new Setter { Property = Button.TextProperty, Value = Strings.ButtonSyncNow });
        syncNowButton.Style = syncNowButtonStyle;
        footerStack.Children.Add(syncNowButton);
        rootGrid.Children.Add(footerStack);

        busyIndicator.Content = rootGrid;
        Content = busyIndicator;
    }

    private Grid CreateSwitchRowGrid() => new()
    {
        Style = FindStaticResource("Style.Core.Grid.Default") as Style,
        ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(80d))),
    };

    private Label CreateSettingsIconLabel(string icon) => new()
    {
        Margin = new Thickness(16d, 0d, 0d, 0d),
        Style = FindStaticResource("Style.Core.Label.IconSettings.MaterialDesign") as Style,
        Text = icon,
    };

    private Label CreateSettingsTextLabel(string text)
    {
        Label label = new()
        {
            HorizontalTextAlignment = TextAlignment.Start,
            Style = FindStaticResource("Style.Core.Label.Settings") as Style,
            Text = text,
        };
        // Column 1 is the star-width column in each row grid, so the text fills the leftover
        // width.
        Grid.SetColumn(label, 1);
        return label;
    }

    private Label CreateTrailingIconLabel(string styleKey, string icon)
    {
        Label label = new()
        {
            Style = FindStaticResource(styleKey) as Style,
            Text = icon,
        };
        Grid.SetColumn(label, 2);
        return label;
    }

    /// <summary>
    /// Looks in page resources first, then application resources. Returns null when neither has the
    /// key, so the callers' "as Style" casts leave the style unset instead of throwing.
    /// </summary>
    private object FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out object value))
            return value;
        if (Application.Current?.Resources.TryGetValue(key, out value) == true)
            return value;
        return null;
    }
}
