using MauiHost;
using Microsoft.Extensions.DependencyInjection;

namespace App.Tests;

/// <summary>The app's registrations (Hosting/AppHostBuilderExtensions.cs) on the platform stand-in.</summary>
[Collection("App")]
public class PageCreationTests
{
    /// <summary>Each registered page (and window) is resolved on the UI thread, with the app's resources in place; every
    /// XAML key, converter and control it names must exist. Fails with each page that cannot be created and why.</summary>
    [Fact]
    public async Task EveryRegisteredPageCanBeCreated()
    {
        MauiApp app = TestApp.App;
        var registered = app.Services.GetRequiredService<IServiceProviderIsService>();
        var pages = typeof(PrintCostCalculator3d.App).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && (typeof(Page).IsAssignableFrom(t) || typeof(Window).IsAssignableFrom(t)) && registered.IsService(t))
            .OrderBy(t => t.FullName).ToList();
        List<string> failures = await MauiPlatform.Dispatcher.InvokeAsync(() =>
        {
            // The app (App.xaml's dictionaries) is what the pages' StaticResource keys resolve against.
            app.Services.GetRequiredService<IApplication>();
            List<string> failed = [];
            foreach (Type page in pages)
                try { Assert.NotNull(app.Services.GetRequiredService(page)); }
                catch (Exception e)
                {
                    Exception cause = e.GetBaseException();
                    failed.Add($"{page.Name}: {cause.GetType().Name}: {cause.Message} {cause.StackTrace?.Split('\n')[0].Trim()}");
                }
            return failed;
        });
        Assert.True(pages.Count > 80, $"only {pages.Count} registered pages found");
        Assert.True(failures.Count == 0, $"{failures.Count} of {pages.Count} pages cannot be created:\n" + string.Join("\n", failures));
    }
}
