using Microsoft.Extensions.DependencyInjection.Extensions;
using TelmeNia.Shared.Core.Dispatch;
using TelmeNia.Shared.Core.Interfaces;
using TelmeNia.Shared.Core.Localization;
using TelmeNia.Shared.Core.NavigationManager;
using TelmeNia.Shared.Core.Theme;

namespace TelmeNia.Shared.Core.Hosting
{
    public static class CoreHostingExtensions
    {
        /// <summary>
        /// Registers the core services every maker app uses: the <see cref="IDispatchManager"/>
        /// (over the <see cref="IDispatcher"/> that MAUI's own ConfigureDispatching registers) and
        /// the <see cref="ThemeManager"/>.
        /// </summary>
        public static MauiAppBuilder ConfigureCoreLibrary(this MauiAppBuilder builder)
        {
            builder.Services.TryAddSingleton<IDispatchManager>(provider => new DispatchManager(provider.GetService<IDispatcher>()));
            builder.Services.TryAddSingleton(ThemeManager.Instance);
            return builder;
        }

        /// <summary>
        /// Registers the <see cref="IShellNavigator"/> (also as <see cref="ShellNavigator.Instance"/>)
        /// with its start route and the top-level routes, and the shell's view model.
        /// </summary>
        public static MauiAppBuilder ConfigureShellNavigator<TViewModel>(this MauiAppBuilder builder, string initialRoute, IEnumerable<string> routes) where TViewModel : class
        {
            ShellNavigator navigator = new(initialRoute, routes);
            ShellNavigator.Instance = navigator;
            builder.Services.AddSingleton<IShellNavigator>(navigator);
            builder.Services.TryAddSingleton<TViewModel>();
            return builder;
        }

        /// <summary>
        /// Registers the <see cref="ILocalizationManager"/> offering <paramref name="languages"/>.
        /// </summary>
        public static MauiAppBuilder ConfigureLocalizationManager(this MauiAppBuilder builder, List<LocalizationInfo> languages, string defaultCulture)
        {
            builder.Services.AddSingleton<ILocalizationManager>(new LocalizationManager(languages, defaultCulture));
            return builder;
        }
    }
}

namespace TelmeNia.Shared.Core.Licensing.Hosting
{
    using TelmeNia.Shared.Core.Licensing.Interfaces;

    public static class LicensingHostingExtensions
    {
        /// <summary>
        /// Registers the <see cref="ILicenseManager"/> that asks the licence server at <paramref name="serverUri"/>.
        /// </summary>
        public static MauiAppBuilder ConfigureLicensing(this MauiAppBuilder builder, Uri serverUri, string apiKey)
        {
            builder.Services.AddSingleton(new LicenseServerOptions(serverUri, apiKey));
            builder.Services.AddSingleton<ILicenseManager>(provider => new LicenseManager(LicensingHttp.Client, provider.GetRequiredService<LicenseServerOptions>()));
            return builder;
        }

        /// <summary>
        /// Registers the <see cref="IAppUpdateManager"/>, which asks the server given to <see cref="ConfigureLicensing"/>.
        /// </summary>
        public static MauiAppBuilder ConfigureAppUpdater(this MauiAppBuilder builder)
        {
            builder.Services.AddSingleton<IAppUpdateManager>(provider => new AppUpdateManager(LicensingHttp.Client, provider.GetService<LicenseServerOptions>()));
            return builder;
        }
    }

    static class LicensingHttp
    {
        public static HttpClient Client { get; } = new() { Timeout = TimeSpan.FromSeconds(15) };
    }
}
