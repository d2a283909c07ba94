using TelmeNia.Shared.Core.Hosting;
using TelmeNia.Shared.Core.Interfaces;
using TelmeNia.Shared.Core.Licensing.Hosting;
using TelmeNia.Shared.Core.Localization;
using CommunityToolkit.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Maui.LifecycleEvents;
#if WINDOWS
using Microsoft.UI.Windowing;
#endif
using PrintCostCalculator3d.Models.EventLogger;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Modals;
using PrintCostCalculator3d.ViewModels.Pages;
using PrintCostCalculator3d.ViewModels.Settings;
using PrintCostCalculator3d.Views;
using PrintCostCalculator3d.Views.Modals;
using PrintCostCalculator3d.Views.Pages;
using PrintCostCalculator3d.Views.Settings;
using Microsoft.Maui.Dispatching;
#if WINDOWS
using WinRT.Interop;
#endif

namespace PrintCostCalculator3d.Hosting;

public static class AppHostBuilderExtensions
{
    /// <summary>
    /// Configures the application builder with necessary services and view model bindings for the print cost calculator.
    /// </summary>
    /// <param name="builder">The <see cref="MauiAppBuilder"/> used to build the application.</param>
    /// <returns>Returns the configured <see cref="MauiAppBuilder"/>.</returns>
    public static MauiAppBuilder ConfigureApp(this MauiAppBuilder builder)
    {
        // These registrations run before shell navigation is configured, so every page and view
        // model is already in the container when the navigator is set up.
        builder
            .RegisterMainViews()
            .RegisterPageViews()
            .RegisterNavigationViews()
            .RegisterSettingsViews();

        // The initial route must also appear in the routes list; CalculatorPage is both the start
        // page and one of the four top-level shell routes. Pages registered elsewhere with a shell
        // route are reached by their own route strings, not through this list.
        builder
            .ConfigureShellNavigator<AppShellViewModel>(
                initialRoute: nameof(CalculatorPage),
                routes:
                [
                    nameof(CalculatorPage),
                    nameof(CalculationsPage),
                    nameof(PrintersPage),
                    nameof(MaterialsPage)
                ]
            )
            .ConfigureLicensing(
                new Uri("https://calculator.example"),
                string.Empty
                )
            .ConfigureAppUpdater();
        // Only the English and German entries pass a minimum required version of 100 and the
        // trailing true flag; the other three rely on the constructor's defaults.
        builder
            .ConfigureLocalizationManager(new List<LocalizationInfo>{
                new(
                    cultureName: "English",
                    displayName: "English",
                    image: LocalizationManager.GetImageUri("", "en-US"),
                    author: "Jordan Sample",
                    localCultureName: "en-US",
                    minRequiredVersion: 100,
                    true
                    ),
                new(
                    cultureName: "German",
                    displayName: "Deutsch",
                    image: LocalizationManager.GetImageUri("", "de-DE"),
                    author: "Jordan Sample",
                    localCultureName: "de-DE",
                    minRequiredVersion: 100,
                    true
                    ),
                new(
                    cultureName: "Spanish",
                    displayName: "Español",
                    image: LocalizationManager.GetImageUri("", "es-ES"),
                    author: string.Empty,
                    localCultureName: "es-ES"
                    ),
                new(
                    cultureName: "Portuguese",
                    displayName: "Português",
                    image: LocalizationManager.GetImageUri("", "pt-PT"),
                    author: string.Empty,
                    localCultureName: "pt-PT"
                    ),
                new(
                    cultureName: "Brazilian",
                    displayName: "Brasileira",
                    image: LocalizationManager.GetImageUri("", "pt-BR"),
                    author: string.Empty,
                    localCultureName: "pt-BR"
                    )
            }, string.Empty)
            .UseMauiCommunityToolkit(options =>
            {
                // Snackbar on Windows must be turned on explicitly in the toolkit options; without
                // this, snackbar calls do not show on Windows.
                options.SetShouldEnableSnackbarOnWindows(true);
            });
        // This is static and changes the global SwitchHandler mapper, so it affects every Switch
        // in the app, not just those built by this builder. Running it more than once appends the
        // same mapping again.
        ConfigureMappers();
        return builder;
    }

    /// <summary>
    /// Configures the event manager for the application.
    /// </summary>
    /// <param name="builder">The <see cref="MauiAppBuilder"/> used to build the application.</param>
    /// <param name="dispatcher">The optional dispatcher to be used by the <see cref="EventManager"/>. If not specified, the dispatcher is resolved from the registered services. Without a dispatcher, no event manager is registered.</param>
    /// <returns>Returns the modified <see cref="MauiAppBuilder"/>.</returns>
    public static MauiAppBuilder ConfigureEventManager(this MauiAppBuilder builder, IDispatcher? dispatcher = default)
    {
        // Building a temporary service provider here sees only services registered before this
        // call, so ConfigureEventManager must run after whatever registers IDispatcher, or no
        // event manager is added. The temporary provider is separate from the one the app finally
        // builds, so singletons it creates are not shared with the app.
        dispatcher ??= builder.Services.BuildServiceProvider().GetService<IDispatcher>();
        // With no dispatcher from the caller or the container, the method returns without
        // registering IEventManager; anything that requires it must then cope with it being
        // absent.
        if (dispatcher != null)
            builder.Services.TryAddSingleton<IEventManager>(new EventManager(dispatcher));
        return builder;
    }

    /// <summary>
    /// Registers the main views for the print cost calculator. 
    /// Single pages that are part of the main navigation stack.
    /// </summary>
    /// <param name="builder">The <see cref="MauiAppBuilder"/> used to build the application.</param>
    /// <returns>Returns the configured <see cref="MauiAppBuilder"/>.</returns>
    public static MauiAppBuilder RegisterMainViews(this MauiAppBuilder builder)
    {
        // Main pages are singletons without a shell route: each page and its view model is created
        // once and keeps its state for the life of the app. They are reached through the shell
        // structure rather than by route string.
        builder.Services.AddSingleton<MainWindow, MainWindowViewModel>();
        builder.Services.AddSingleton<AppShell, AppShellViewModel>();
        builder.Services.AddSingleton<LoadingPage, LoadingPageViewModel>();
        builder.Services.AddSingleton<AuthPage, AuthPageViewModel>();
        builder.Services.AddSingleton<CustomerPage, CustomerPageViewModel>();
        builder.Services.AddSingleton<CalculatorPage, CalculatorPageViewModel>();
        builder.Services.AddSingleton<CalculationsPage, CalculationsPageViewModel>();
        builder.Services.AddSingleton<EventManagerPage, EventManagerPageViewModel>();
        builder.Services.AddSingleton<FilesPage, FilesPageViewModel>();
        builder.Services.AddSingleton<HourlyMachineRatesPage, MachineHourRatesPageViewModel>();
        builder.Services.AddSingleton<MaintenanceAndRepairPage, MaintenanceAndRepairPageViewModel>();
        builder.Services.AddSingleton<MaterialsPage, MaterialsPageViewModel>();
        builder.Services.AddSingleton<PrintersPage, PrinterPageViewModel>();
        builder.Services.AddSingleton<Print3dServersPage, Print3dServersPageViewModel>();
        builder.Services.AddSingleton<ItemsPage, ItemsPageViewModel>();
        builder.Services.AddSingleton<StoragePage, StoragePageViewModel>();
        builder.Services.AddSingleton<WorkstepsPage, WorkstepPageViewModel>();
        builder.Services.AddSingleton<AboutPage, AboutPageViewModel>();
        builder.Services.AddSingleton<PrivacyPage, PrivacyPageViewModel>();
        builder.Services.AddSingleton<SettingsPage, SettingsViewModel>();


        return builder;
    }

    /// <summary>
    /// Registers the page views, which are single pages that are outside of the main navigation stack.
    /// </summary>
    /// <param name="builder">The <see cref="MauiAppBuilder"/> used to build the application.</param>
    /// <returns>Returns the configured <see cref="MauiAppBuilder"/>.</returns>
    public static MauiAppBuilder RegisterPageViews(this MauiAppBuilder builder)
    {
        // Page views keep one instance but are also registered under a route string, so they can
        // be navigated to by name outside the main stack. The string must match the name used at
        // navigation time.
        builder.Services.AddSingletonWithShellRoute<ProjectOverviewPage, ProjectOverviewPageViewModel>("ProjectOverviewPage");

        builder.Services.AddSingletonWithShellRoute<VersionDetailPage, VersionDetailPageViewModel>("VersionDetailPage");

        return builder;
    }

    /// <summary>
    /// Registers the navigation views, which are modal pages.
    /// </summary>
    /// <param name="builder">The <see cref="MauiAppBuilder"/> used to build the application.</param>
    /// <returns>Returns the configured <see cref="MauiAppBuilder"/>.</returns>
    public static MauiAppBuilder RegisterNavigationViews(this MauiAppBuilder builder)
    {
        // Modal pages are transient, so each navigation creates a fresh page and view model with
        // no leftover input from a previous opening. The route string passed here is the name
        // callers navigate to; renaming the class without changing the string keeps the old route.
        builder.Services.AddTransientWithShellRoute<AdjustCloudSyncModalPage, AdjustCloudSyncModalPageViewModel>("AdjustCloudSyncModalPage");
        builder.Services.AddTransientWithShellRoute<AdjustPrivacyModalPage, AdjustPrivacyModalPageViewModel>("AdjustPrivacyModalPage");
        builder.Services.AddTransientWithShellRoute<CalculatePrintingTimeModalPage, CalculatePrintingTimeModalPageViewModel>("CalculatePrintingTimeModalPage");
        builder.Services.AddTransientWithShellRoute<CalculateVolumeModalPage, CalculateVolumeModalPageViewModel>("CalculateVolumeModalPage");
        builder.Services.AddTransientWithShellRoute<CalculateWeightModalPage, CalculateWeightModalPageViewModel>("CalculateWeightModalPage");
        builder.Services.AddTransientWithShellRoute<CalculationResultModalPage, CalculationResultModalPageViewModel>("CalculationResultModalPage");
        builder.Services.AddTransientWithShellRoute<FilterEventsModalPage, FilterEventsModalPageViewModel>("FilterEventsModalPage");
        builder.Services.AddTransientWithShellRoute<FilterPrintersModalPage, FilterPrintersModalPageViewModel>("FilterPrintersModalPage");
        builder.Services.AddTransientWithShellRoute<FilterMaterialsModalPage, FilterMaterialsModalPageViewModel>("FilterMaterialsModalPage");
        builder.Services.AddTransientWithShellRoute<FilterItemsModalPage, FilterItemsModalPageViewModel>("FilterItemsModalPage");
        builder.Services.AddTransientWithShellRoute<FilterPrintServerGcodesModalPage, FilterPrintServerGcodesModalPageViewModel>("FilterPrintServerGcodesModalPage");
        builder.Services.AddTransientWithShellRoute<FilterCustomersModalPage, FilterCustomersModalPageViewModel>("FilterCustomersModalPage");
        builder.Services.AddTransientWithShellRoute<FilterMachineHourlyRatesModalPage, FilterMachineHourlyRatesModalPageViewModel>("FilterMachineHourlyRatesModalPage");
        builder.Services.AddTransientWithShellRoute<FilterWorkstepsModalPage, FilterWorkstepsModalPageViewModel>("FilterWorkstepsModalPage");
        builder.Services.AddTransientWithShellRoute<FilterFilesModalPage, FilterFilesModalPageViewModel>("FilterFilesModalPage");
        builder.Services.AddTransientWithShellRoute<FilterPrint3dServesModalPage, FilterPrint3dServesModalPageViewModel>("FilterPrint3dServesModalPage");
        builder.Services.AddTransientWithShellRoute<FilterCalculationsModalPage, FilterCalculationsModalPageViewModel>("FilterCalculationsModalPage");
        builder.Services.AddTransientWithShellRoute<InAppPurchaseStoreModalPage, InAppPurchaseStoreModalPageViewModel>("InAppPurchaseStoreModalPage");
        builder.Services.AddTransientWithShellRoute<InitialSetupModalPage, InitialSetupModalPageViewModel>("InitialSetupModalPage");
        builder.Services.AddTransientWithShellRoute<ExportCalculationModalPage, ExportCalculationModalPageViewModel>("ExportCalculationModalPage");
        builder.Services.AddTransientWithShellRoute<ExportCalculationsModalPage, ExportCalculationsModalPageViewModel>("ExportCalculationsModalPage");
        builder.Services.AddTransientWithShellRoute<NewCustomerModalPage, NewCustomerModalPageViewModel>("NewCustomerModalPage");
        builder.Services.AddTransientWithShellRoute<NewHourlyMachineRateModalPage, NewHourlyMachineModalPageViewModel>("NewHourlyMachineRateModalPage");
        builder.Services.AddTransientWithShellRoute<NewMaintenanceModalPage, NewMaintenanceModalPageViewModel>("NewMaintenanceModalPage");
        builder.Services.AddTransientWithShellRoute<NewManufacturerModalPage, NewManufacturerModalPageViewModel>("NewManufacturerModalPage");
        builder.Services.AddTransientWithShellRoute<NewMaterialModalPage, NewMaterialModalPageViewModel>("NewMaterialModalPage");
        builder.Services.AddTransientWithShellRoute<NewPrinterModalPage, NewPrinterModalPageViewModel>("NewPrinterModalPage");
        builder.Services.AddTransientWithShellRoute<NewPrintFileInfoModalPage, NewPrintFileInfoModalPageViewModel>("NewPrintFileInfoModalPage");
        builder.Services.AddTransientWithShellRoute<NewPrintFileModalPage, NewPrintFileModalPageViewModel>("NewPrintFileModalPage");
        builder.Services.AddTransientWithShellRoute<NewWorkstepCategoryModalPage, NewWorkstepCategoryModalPageViewModel>("NewWorkstepCategoryModalPage");
        builder.Services.AddTransientWithShellRoute<NewWorkstepModalPage, NewWorkstepModalPageViewModel>("NewWorkstepModalPage");
        builder.Services.AddTransientWithShellRoute<NewItemModalPage, NewItemModalPageViewModel>("NewItemModalPage");
        builder.Services.AddTransientWithShellRoute<NewProcedureAdditionModalPage, NewProcedureAdditionModalPageViewModel>("NewProcedureAdditionModalPage");
        builder.Services.AddTransientWithShellRoute<NewProcedureCalculationParameterModalPage, NewProcedureCalculationParameterModalPageViewModel>("NewProcedureCalculationParameterModalPage");
        builder.Services.AddTransientWithShellRoute<NewStorageModalPage, NewStorageModalPageViewModel>("NewStorageModalPage");
        builder.Services.AddTransientWithShellRoute<NewStorageItemModalPage, NewStorageItemModalPageViewModel>("NewStorageItemModalPage");
        builder.Services.AddTransientWithShellRoute<NewStorageTransactionModalPage, NewStorageTransactionModalPageViewModel>("NewStorageTransactionModalPage");
        builder.Services.AddTransientWithShellRoute<NewPrintJobInfoModalPage, NewPrintJobInfoModalPageViewModel>("NewPrintJobInfoModalPage");
        builder.Services.AddTransientWithShellRoute<NewItemUsageModalPage, NewItemUsageModalPageViewModel>("NewItemUsageModalPage");
        builder.Services.AddTransientWithShellRoute<NewMaterialUsageModalPage, NewMaterialUsageModalPageViewModel>("NewMaterialUsageModalPage");
        builder.Services.AddTransientWithShellRoute<QuickStartModalPage, QuickStartModalPageViewModel>("QuickStartModalPage");
        builder.Services.AddTransientWithShellRoute<SelectColorModalPage, SelectColorModalPageViewModel>("SelectColorModalPage");
        builder.Services.AddTransientWithShellRoute<SelectThemeColorModalPage, SelectThemeColorModalPageViewModel>("SelectThemeColorModalPage");
        builder.Services.AddTransientWithShellRoute<WelcomeModalPage, WelcomeModalPageViewModel>("WelcomeModalPage");
        builder.Services.AddTransientWithShellRoute<NewInThisVersionModalPage, NewInThisVersionModalPageViewModel>("NewInThisVersionModalPage");
        builder.Services.AddTransientWithShellRoute<SelectCustomerModalPage, SelectCustomerModalPageViewModel>("SelectCustomerModalPage");
        builder.Services.AddTransientWithShellRoute<SelectFileModalPage, SelectFileModalPageViewModel>("SelectFileModalPage");
        builder.Services.AddTransientWithShellRoute<SelectFilesFromPrint3dServerModalPage, SelectFilesFromPrint3dServerModalPageViewModel>("SelectFilesFromPrint3dServerModalPage");
        builder.Services.AddTransientWithShellRoute<SelectHourlyMachineRateModalPage, SelectHourlyMachineRateModalPageViewModel>("SelectHourlyMachineRateModalPage");
        builder.Services.AddTransientWithShellRoute<SelectMaterialModalPage, SelectMaterialModalPageViewModel>("SelectMaterialModalPage");
        builder.Services.AddTransientWithShellRoute<SelectMaterialFromPresetsModalPage, SelectMaterialFromPresetsModalPageViewModel>("SelectMaterialFromPresetsModalPage");
        builder.Services.AddTransientWithShellRoute<SelectPrinterModalPage, SelectPrinterModalPageViewModel>("SelectPrinterModalPage");
        builder.Services.AddTransientWithShellRoute<SelectPrinterFromPresetsModalPage, SelectPrinterFromPresetsModalPageViewModel>("SelectPrinterFromPresetsModalPage");
        builder.Services.AddTransientWithShellRoute<SelectWorkstepModalPage, SelectWorkstepModalPageViewModel>("SelectWorkstepModalPage");
        builder.Services.AddTransientWithShellRoute<SelectItemModalPage, SelectItemModalPageViewModel>("SelectItemModalPage");
        builder.Services.AddTransientWithShellRoute<ProcessPrintFilesModalPage, ProcessPrintFilesModalPageViewModel>("ProcessPrintFilesModalPage");
        builder.Services.AddTransientWithShellRoute<EnterLicenseModalPage, EnterLicenseModalPageViewModel>("EnterLicenseModalPage");
        builder.Services.AddTransientWithShellRoute<LicenseDetailsModalPage, LicenseDetailsModalPageViewModel>("LicenseDetailsModalPage");
        builder.Services.AddTransientWithShellRoute<ScanBarcodeModalPage, ScanBarcodeModalPageViewModel>("ScanBarcodeModalPage");
        builder.Services.AddTransientWithShellRoute<FirebaseAccountModalPage, FirebaseAccountModalPageViewModel>("FirebaseAccountModalPage");
        builder.Services.AddTransientWithShellRoute<FirebaseSettingsModalPage, FirebaseSettingsModalPageViewModel>("FirebaseSettingsModalPage");
        builder.Services.AddTransientWithShellRoute<FirebaseEncryptionModalPage, FirebaseEncryptionModalPageViewModel>("FirebaseEncryptionModalPage");
        builder.Services.AddTransientWithShellRoute<SettingsCalculatorPrintFileModalPage, SettingsCalculatorPrintFileModalPageViewModel>("SettingsCalculatorPrintFileModalPage");
        builder.Services.AddTransientWithShellRoute<SettingsCalculatorProjectNameModalPage, SettingsCalculatorProjectNameModalPageViewModel>("SettingsCalculatorProjectNameModalPage");
        builder.Services.AddTransientWithShellRoute<SettingsExporterExcelModalPage, SettingsExporterExcelModalPageViewModel>("SettingsExporterExcelModalPage");
        builder.Services.AddTransientWithShellRoute<SettingsMaterialTypesModalPage, SettingsMaterialTypesModalPageViewModel>("SettingsMaterialTypesModalPage");
        builder.Services.AddTransientWithShellRoute<SettingsQuickModalPage, SettingsQuickModalPageViewModel>("SettingsQuickModalPage");
        builder.Services.AddTransientWithShellRoute<SettingsPrint3dNewServerModalPage, SettingsPrint3dNewServerModalPageViewModel>("SettingsPrint3dNewServerModalPage");
        builder.Services.AddTransientWithShellRoute<Print3dServerDashboardModalPage, Print3dServerDashboardModalPageViewModel>("Print3dServerDashboardModalPage");

        return builder;
    }

    /// <summary>
    /// Registers the settings views, which are pages that are part of the settings section.
    /// </summary>
    /// <param name="builder">The <see cref="MauiAppBuilder"/> used to build the application.</param>
    /// <returns>Returns the configured <see cref="MauiAppBuilder"/>.</returns>
    public static MauiAppBuilder RegisterSettingsViews(this MauiAppBuilder builder)
    {
        // Settings pages are transient with shell routes, like the modals, so each visit starts
        // from freshly loaded values rather than a cached instance.
        builder.Services.AddTransientWithShellRoute<SettingsAdsSetupPage, SettingsAdsSetupPageViewModel>("SettingsAdsSetupPage");
        builder.Services.AddTransientWithShellRoute<SettingsAppEntryPointPage, SettingsAppEntryPointPageViewModel>("SettingsAppEntryPointPage");
        builder.Services.AddTransientWithShellRoute<SettingsAndroidSpecificPage, SettingsAndroidSpecificPageViewModel>("SettingsAndroidSpecificPage");
        builder.Services.AddTransientWithShellRoute<SettingsBackupPage, SettingsBackupPageViewModel>("SettingsBackupPage");
        builder.Services.AddTransientWithShellRoute<SettingsCrashAndAnalyticsPage, SettingsCrashAndAnalyticsPageViewModel>("SettingsCrashAndAnalyticsPage");
        builder.Services.AddTransientWithShellRoute<SettingsCloudSyncPage, SettingsCloudSyncPageViewModel>("SettingsCloudSyncPage");
        builder.Services.AddTransientWithShellRoute<SettingsDatabasePage, SettingsDatabasePageViewModel>("SettingsDatabasePage");
        builder.Services.AddTransientWithShellRoute<SettingsDebuggerPage, SettingsDebuggerPageViewModel>("SettingsDebuggerPage");
        builder.Services.AddTransientWithShellRoute<SettingsHelpPage, SettingsHelpPageViewModel>("SettingsHelpPage");
        builder.Services.AddTransientWithShellRoute<SettingsLanguagePage, SettingsLanguagePageViewModel>("SettingsLanguagePage");
        builder.Services.AddTransientWithShellRoute<SettingsLookAndFeelPage, SettingsLookAndFeelPageViewModel>("SettingsLookAndFeelPage");
        builder.Services.AddTransientWithShellRoute<SettingsPermissionPage, SettingsPermissionPageViewModel>("SettingsPermissionPage");
        builder.Services.AddTransientWithShellRoute<SettingsCalculatorClearPage, SettingsCalculatorClearPageViewModel>("SettingsCalculatorClearPage");
        builder.Services.AddTransientWithShellRoute<SettingsCalculatorCurrencyPage, SettingsCalculatorCurrencyPageViewModel>("SettingsCalculatorCurrencyPage");
        builder.Services.AddTransientWithShellRoute<SettingsCalculatorDefaultsPage, SettingsCalculatorDefaultsPageViewModel>("SettingsCalculatorDefaultsPage");
        builder.Services.AddTransientWithShellRoute<SettingsCalculatorExportCompanyInfoPage, SettingsCalculatorExportCompanyInfoPageViewModel>("SettingsCalculatorExportCompanyInfoPage");
        builder.Services.AddTransientWithShellRoute<SettingsCalculatorExportPage, SettingsCalculatorExportPageViewModel>("SettingsCalculatorExportPage");
        builder.Services.AddTransientWithShellRoute<SettingsCalculatorPrintFilePage, SettingsCalculatorPrintFilePageViewModel>("SettingsCalculatorPrintFilePage");
        builder.Services.AddTransientWithShellRoute<SettingsCalculatorProjectNamePage, SettingsCalculatorProjectNamePageViewModel>("SettingsCalculatorProjectNamePage");
        builder.Services.AddTransientWithShellRoute<SettingsSynchronizationLexOfficePage, SettingsSynchronizationLexOfficePageViewModel>("SettingsSynchronizationLexOfficePage");
        builder.Services.AddTransientWithShellRoute<SettingsSynchronizationSevDeskPage, SettingsSynchronizationSevDeskPageViewModel>("SettingsSynchronizationSevDeskPage");
        builder.Services.AddTransientWithShellRoute<SettingsRestorePage, SettingsRestorePageViewModel>("SettingsRestorePage");
        builder.Services.AddTransientWithShellRoute<SettingsSupportFAQPage, SettingsSupportFAQPageViewModel>("SettingsSupportFAQPage");
        builder.Services.AddTransientWithShellRoute<SettingsSupportTermsOfUsePage, SettingsSupportTermsOfUsePageViewModel>("SettingsSupportTermsOfUsePage");

        return builder;
    }

    /// <summary>
    /// Configures the mappers for the application.
    /// Use <code>PropertyMapperExtensions.AppendToMapping(Handlers.SwitchHandler.Mapper, "CustomLabelSwitch", (handler, control) => { handler.PlatformView.OnContent = null; handler.PlatformView.OffContent = null; });</code> to apply changes to Maui control mapper
    /// </summary>
    public static void ConfigureMappers()
    {
        // Remove Texts from the Switch
#if WINDOWS
        PropertyMapperExtensions.AppendToMapping(Microsoft.Maui.Handlers.SwitchHandler.Mapper, "CustomLabelSwitch", (handler, control) => 
        {
            // Clearing both contents removes the on/off text that the WinUI toggle switch shows
            // next to the control by default. Only the label text is hidden; the switch and its
            // state are unchanged.
            handler.PlatformView.OnContent = null; 
            handler.PlatformView.OffContent = null; 
            return;
        });
#endif
    }

    /// <summary>
    /// Configures the lifecycle events for the application on Windows.
    /// </summary>
    /// <param name="builder"> The <see cref="MauiAppBuilder"/> used to build the application.</param>
    public static void ConfigureLifeCycleEvents(this MauiAppBuilder builder)
    {
        // Nothing in this method calls it; it must be called on the builder separately for
        // ActiveWindow to be tracked.
#if WINDOWS
        builder.ConfigureLifecycleEvents(events =>
            {
                events.AddWindows(windows =>
                {
                    // This runs for every window created, so ActiveWindow always refers to the
                    // most recently created window, not necessarily the focused one.
                    windows.OnWindowCreated((window) =>
                    {
                        // App.Instance can still be null when the first window is created, so the
                        // assignment is skipped in that case. A window that is not a
                        // MauiWinUIWindow sets ActiveWindow to null through the as cast rather
                        // than throwing.
                        if (App.Instance is not null)
                            App.Instance.ActiveWindow = window as Microsoft.Maui.MauiWinUIWindow;
                    });
                });
            });
#endif
    }
}
