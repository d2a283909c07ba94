using TelmeNia.Shared.Core.Hosting;
using TelmeNia.Shared.Hosting;
using TelmeNia.Shared.Syncfusion.Hosting;
using CommunityToolkit.Maui;
using CommunityToolkit.Mvvm.Messaging;
using Firebase;
using Firebase.Auth;
using Firebase.Auth.Providers;
using Firebase.Auth.Repository;
using Microsoft.Extensions.Logging;
using PrintCostCalculator3d.Hosting;
using PrintCostCalculator3d.Models;
using PrintCostCalculator3d.Models.Firebase;
using PrintCostCalculator3d.Models.Syncfusion;
using PrintCostCalculator3d.Resources.Localization;
using PrintCostCalculator3d.ViewModels;
using PrintCostCalculator3d.ViewModels.Pages;
using PrintCostCalculator3d.Views.Pages;
using Syncfusion.Licensing;
using Syncfusion.Maui.Core.Hosting;
using System.Diagnostics;
using CommunityToolkit.Maui.Behaviors;
using System.Runtime.ExceptionServices;
using Microsoft.Maui.LifecycleEvents;
#if WINDOWS
using Microsoft.UI.Xaml;
using Microsoft.UI.Windowing;
using Windows.Foundation;
using Windows.Storage;
using Microsoft.Maui.Controls.PlatformConfiguration.WindowsSpecific;
using MoonrakerSharpApi.Core.Commands;
using MoonrakerSharpApi.Core.Events;
using Windows.Graphics;
using System.Runtime.InteropServices;
#endif

namespace PrintCostCalculator3d;

/// <summary>
/// The core part to initiate the app
/// </summary>
public static class MauiProgram {
    #region Methods
    /// <summary>
    /// The create app method. The main entry point for the app on startup
    /// </summary>
    /// <returns>The startup <see cref="MauiApp"/></returns>
    public static MauiApp CreateMauiApp() {
#if WINDOWS
        AppDomain.CurrentDomain.FirstChanceException += (s, e) => {
            if (e.Exception is FormatException formatException) {
                Debug.WriteLine($"FirstChance format exception: {formatException.Message}");
            }
        };
#endif
#if ANDROID
        var repository = new DataStorageRepository(FileSystem.Current.AppDataDirectory, FirebaseStatic.APIKey);
        FirebaseApp app = FirebaseApp.Create((builder) => {
            builder.UseAuth(Environment.GetEnvironmentVariable("FirebaseAPIKey"), repository);
            builder.AddGoogle(
                clientIdConfigurationName: Environment.GetEnvironmentVariable("GoogleClientIdAndroid")
            );
        });
#elif IOS
        FirebaseApp app = FirebaseApp.Create((builder) => {

            builder.UseAuth(Environment.GetEnvironmentVariable("FirebaseAPIKey"));
            builder.AddGoogle(
                clientIdConfigurationName: Environment.GetEnvironmentVariable("GoogleClientIdiOS")
            );
        });
#endif
        SyncfusionLicenseProvider.RegisterLicense(SyncfusionLicenseManager.LicenseKey());
        MauiAppBuilder builder = MauiApp.CreateBuilder()
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .ConfigureDispatching()
            .ConfigureSyncfusionCore()
            .ConfigureCoreLibrary()
            .InitializeSharedMauiStyles()
            .InitializeSharedSyncfusionStyles()
            .ConfigureApp()
            .ConfigureEssentials(essentials => {
                essentials.UseVersionTracking();
            })
            .ConfigureLifecycleEvents(events => {
#if WINDOWS
                events.AddWindows(windows => {
                    windows.OnClosed((app, args) => {
                        FirebaseHandler.Instance.Logout();
                    });
                });
#elif IOS || MACCATALYST
                events.AddiOS(iOS => iOS.FinishedLaunching((app, _)=> {
                    return FirebaseHandler.Instance.Login();
                }));
#elif ANDROID
                events.AddAndroid(android => android.OnStart((activity) => FirebaseHandler.Instance.Login()));
#endif
            });

        return builder.Build();
    }

    /// <summary>
    /// The Windows specific listener for minimal compatibility
    /// </summary>
    public const string WindowsVersion = "Windows10.0.17763.0";
    /// <summary>
    /// The iOS specific listener for minimal compatibility
    /// </summary>
    public const string IOSVersion = "iOS15.0";
    /// <summary>
    /// The MacOS specific listener for minimal compatibility
    /// </summary>
    public const string MACVersion = "MacCatalyst15.0";

    /// <summary>
    /// The android specific listener for minimal compatibility
    /// </summary>
    public const string AndroidVersion = "Android26.0";
    #endregion
}
