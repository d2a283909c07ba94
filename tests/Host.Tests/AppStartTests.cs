using MauiHost;
using PrintCostCalculator3d.Host;

namespace Host.Tests;

/// <summary>The app's own start, run the way the start program runs it.</summary>
public class AppStartTests
{
    [Fact]
    public async Task StartShowsLoadingPageThenCalculatorPage()
    {
        MauiPlatform.Install(Path.Combine(Path.GetTempPath(), "host-tests", Guid.NewGuid().ToString("N")), typeof(PrintCostCalculator3d.App).Assembly);
        StringWriter output = new();
        using Session session = new(output);
        Assert.True(await session.Start(PrintCostCalculator3d.MauiProgram.CreateMauiApp()));
        await session.Run("wait CalculatorPage");
        string shown = output.ToString();
        Assert.InRange(shown.IndexOf("LoadingPage ==", StringComparison.Ordinal), 0, shown.IndexOf("CalculatorPage ==", StringComparison.Ordinal));
    }
}
