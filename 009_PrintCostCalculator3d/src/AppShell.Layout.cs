/*
 * Builds the shell in code: it applies the app style, binds the flyout behavior to the view
 * model's Flyout property and sets theme-dependent flyout and status-bar colors. It then registers
 * a hidden loading route and the flyout entries made by CreateFlyoutItem. Resource lookups go
 * through GetAppResource.
 */
using TelmeNia.Shared.FontIcons;
using TelmeNia.Shared.Syncfusion.FontIcons;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.Views;

namespace PrintCostCalculator3d;

public partial class AppShell : Shell
{
    #region Layout
    void InitializeComponent()
    {
        SetValue(StyleProperty, GetAppResource("Style.Core.Shell.Default"));
        this.SetBinding(FlyoutBehaviorProperty, new Binding(nameof(AppShellViewModel.Flyout)));

        bool isWindows = DeviceInfo.Platform == DevicePlatform.WinUI;
        this.SetAppThemeColor(FlyoutBackgroundColorProperty,
            GetAppResource(isWindows ? "Gray100" : "White") as Color,
            GetAppResource(isWindows ? "Gray900" : "Black") as Color);

        StatusBarBehavior statusBarBehavior = new();
        statusBarBehavior.SetAppThemeColor(StatusBarBehavior.StatusBarColorProperty,
            GetAppResource("White") as Color,
            GetAppResource("Black") as Color);
        statusBarBehavior.SetAppTheme(StatusBarBehavior.StatusBarStyleProperty, StatusBarStyle.DarkContent, StatusBarStyle.LightContent);
        Behaviors.Add(statusBarBehavior);

        Items.Add(new ShellItem
        {
            Route = "LoadingPage",
            FlyoutItemIsVisible = false,
            Items = { new ShellContent { ContentTemplate = new DataTemplate(typeof(LoadingPage)) } },
        });

        double defaultIconSize = (double)GetAppResource("DefaultIconSize");
        double largeIconSize = Device.GetNamedSize(NamedSize.Large, typeof(FontImageSource));

        Items.Add(CreateFlyoutItem(Strings.Calculator, "MaterialDesignIcons", MaterialIcons.Calculator, defaultIconSize, typeof(CalculatorPage), "CalculatorPage"));
        Items.Add(CreateFlyoutItem(Strings.Calculations, "MaterialDesignIcons", MaterialIcons.ViewList, defaultIconSize, typeof(CalculationsPage), "CalculationsPage"));
        Items.Add(CreateFlyoutItem(Strings.Customers, "MaterialDesignIcons", MaterialIcons.AccountOutline, defaultIconSize, typeof(CustomerPage), "CustomerPage"));
        Items.Add(CreateFlyoutItem(Strings.Printers, "MaterialDesignIcons", MaterialIcons.Printer3d, defaultIconSize, typeof(PrintersPage), "PrintersPage"));
        Items.Add(CreateFlyoutItem(Strings.Materials, "MaterialDesignIcons", MaterialIcons.Printer3dNozzleOutline, defaultIconSize, typeof(MaterialsPage), "MaterialsPage"));
        Items.Add(CreateFlyoutItem(Strings.Items, "MaterialDesignIcons", MaterialIcons.ScrewRoundTop, defaultIconSize, typeof(ItemsPage), "ItemsPage"));
        Items.Add(CreateFlyoutItem(Strings.Worksteps, "MaterialDesignIcons", MaterialIcons.AccountHardHat, defaultIconSize, typeof(WorkstepsPage), "WorkstepsPage"));
        Items.Add(CreateFlyoutItem(Strings.MachineHourlyRates, "MaterialDesignIcons", MaterialIcons.ScrewLag, defaultIconSize, typeof(HourlyMachineRatesPage), "HourlyMachineRatesPage"));
        Items.Add(CreateFlyoutItem(Strings.Files, "MaterialDesignIcons", MaterialIcons.FileMultipleOutline, defaultIconSize, typeof(FilesPage), "FilesPage"));
        Items.Add(CreateFlyoutItem(Strings.Storage, "MaterialDesignIcons", MaterialIcons.Bookshelf, defaultIconSize, typeof(StoragePage), "StoragePage", isEnabled: false));
        Items.Add(CreateFlyoutItem(Strings.PrintServers, "MaterialDesignIcons", MaterialIcons.ServerNetwork, defaultIconSize, typeof(Print3dServersPage), "Print3dServersPage", isEnabled: false));
        Items.Add(CreateFlyoutItem(Strings.EventManager, "MaterialDesignIcons", MaterialIcons.Bug, largeIconSize, typeof(EventManagerPage), "EventManagerPage"));
        Items.Add(CreateFlyoutItem(Strings.PrivacyPolicy, "MaterialDesignIcons", MaterialIcons.ShieldOutline, largeIconSize, typeof(PrivacyPage), "PrivacyPage"));
        Items.Add(CreateFlyoutItem(Strings.About, "FontIcons", SyncfusionIcons.Fav, largeIconSize, typeof(AboutPage), "AboutPage"));
        Items.Add(CreateFlyoutItem(Strings.Settings, "FontIcons", SyncfusionIcons.Setting, largeIconSize, typeof(SettingsPage), "SettingsPage"));

        FlyoutHeader = LoadFlyoutContent();
        FlyoutFooterTemplate = new DataTemplate(new FlyoutFooterTemplateLoader(this).LoadDataTemplate);
    }

    static FlyoutItem CreateFlyoutItem(string title, string fontFamilyKey, string glyph, double iconSize, Type pageType, string route, bool isEnabled = true)
    {
        FontImageSource icon = new()
        {
            FontFamily = GetAppResource(fontFamilyKey) as string,
            Glyph = glyph,
            Size = iconSize,
        };
        // A dynamic resource lets the icon follow PrimaryColor if that resource is replaced at
        // runtime.
        icon.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryColor");

        return new FlyoutItem
        {
            IsEnabled = isEnabled,
            Title = title,
            Icon = icon,
            Items = { new ShellContent { ContentTemplate = new DataTemplate(pageType), Route = route } },
        };
    }

    /// <summary>
    /// Yields null when there is no current application or the key is absent.
    /// </summary>
    static object GetAppResource(string key) =>
        Application.Current?.Resources.TryGetValue(key, out object value) == true ? value : null;
    #endregion
}
