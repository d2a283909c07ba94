using MauiHost;
using PrintCostCalculator3d;

namespace App.Tests;

/// <summary>The app on the platform stand-in, made once per test run: MAUI's shell routes are process-wide, so a second
/// MauiProgram.CreateMauiApp() throws "Duplicated Route". Tests that use it are in the collection "App" (one at a time).</summary>
public static class TestApp
{
    static readonly Lazy<MauiApp> app = new(() =>
    {
        MauiPlatform.Install(Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N")), typeof(PrintCostCalculator3d.App).Assembly);
        return MauiProgram.CreateMauiApp();
    });

    public static MauiApp App => app.Value;
}
