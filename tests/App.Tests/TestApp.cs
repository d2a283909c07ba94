using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using PrintCostCalculator3d;
using PrintCostCalculator3d.Models.Singleton;
using PrintCostCalculator3d.Views;

namespace App.Tests;

/// <summary>The app on the platform stand-in, made once per test run for the tests that only need one, and the helpers the
/// app tests share. The platform stand-in and the app's statics are process-wide, so the tests are in the collection "App"
/// (one at a time).</summary>
public static class TestApp
{
    static readonly Lazy<MauiApp> app = new(() =>
    {
        MauiPlatform.Install(Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N")), typeof(PrintCostCalculator3d.App).Assembly);
        return MauiProgram.CreateMauiApp();
    });

    public static MauiApp App => app.Value;

    public static string NewFolder() => Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N"));

    public static Task<T> Ui<T>(Func<T> work) => MauiPlatform.Dispatcher.InvokeAsync(work);

    public static Task<T> Resolve<T>(MauiApp app) where T : notnull => Ui(() => app.Services.GetRequiredService<T>());

    /// <summary>Polls (on the UI thread) until <paramref name="probe"/> holds.</summary>
    public static async Task WaitFor(Func<bool> probe, string what)
    {
        for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end; await Task.Delay(100))
            if (await Ui(probe)) return;
        throw new TimeoutException($"{what} did not come; log:\n{string.Join("\n", MauiPlatform.Log.TakeLast(15))}");
    }

    /// <summary>Starts the app over <paramref name="folder"/> as a device does, and waits until its loading page has loaded the data and moved on.</summary>
    public static async Task<MauiApp> Start(string folder)
    {
        MauiPlatform.Install(folder, typeof(PrintCostCalculator3d.App).Assembly);
        while (MauiPlatform.Answers.TryDequeue(out _)) { }
        AppData.LastRefresh = null;
        // Dialogs an earlier start queued and never opened (a first start pushes the welcome and setup dialogs) would open over
        // this start's pages; a first start over this folder queues its own again.
        AppData.ModalPopups.Clear();
        MauiApp app = MauiProgram.CreateMauiApp();
        MauiPlatform.Start(app);
        bool Loaded() => AppData.LastRefresh is not null && MauiPlatform.Window?.Page is Shell { CurrentPage: not LoadingPage };
        for (int i = 0; i < 300 && !await Ui(Loaded); i++) await Task.Delay(50);
        Assert.True(await Ui(Loaded));
        return app;
    }
}
