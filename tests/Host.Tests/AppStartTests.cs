using System.Diagnostics;
using MauiHost;
using PrintCostCalculator3d.Host;

// The tests share the platform stand-in (one window, one dispatcher): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Host.Tests;

/// <summary>The app's own start, run the way the start program runs it, and a second start over the same data folder.</summary>
public class AppStartTests
{
    [Fact]
    public async Task StartShowsLoadingPageThenCalculatorPageAndTheNextStartFindsWhatWasTyped()
    {
        string data = Path.Combine(Path.GetTempPath(), "host-tests", Guid.NewGuid().ToString("N"));
        MauiPlatform.Install(data, typeof(PrintCostCalculator3d.App).Assembly);
        StringWriter output = new();
        using (Session session = new(output))
        {
            Assert.True(await session.Start(PrintCostCalculator3d.MauiProgram.CreateMauiApp()));
            // The first-run dialogs open over the calculator (the program shows the page on top) and close with back.
            foreach (string line in new[] { "wait WelcomeModalPage", "back", "wait InitialSetupModalPage", "back", "wait CalculatorPage" })
                await session.Run(line);
            string shown = output.ToString();
            Assert.InRange(shown.IndexOf("LoadingPage ==", StringComparison.Ordinal), 0, shown.LastIndexOf("CalculatorPage ==", StringComparison.Ordinal));
            // The database lies in the data folder (the app's sandbox), not in the user's own folders.
            Assert.True(File.Exists(Path.Combine(data, ".local", "share", "3dPrintCostCalculator3", "db", "pcc3.db3")));
            // Then a settings page takes a value.
            foreach (string line in new[] { "open Settings", "tap Project name", "type Project name = Bracket job" })
                await session.Run(line);
            Assert.Contains("Project name: [Bracket job]", await session.Screen());
            await session.Run("quit");
        }

        // The start program, a new process over the same folder, finds it (and no first-run dialog).
        string script = data + ".script";
        await File.WriteAllLinesAsync(script, ["wait CalculatorPage", "open Settings", "tap Project name", "quit"]);
        ProcessStartInfo start = new(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true };
        foreach (string arg in new[] { typeof(Session).Assembly.Location, "--data", data, "--script", script }) start.ArgumentList.Add(arg);
        using Process program = Process.Start(start)!;
        string second = await program.StandardOutput.ReadToEndAsync();
        await program.WaitForExitAsync();
        Assert.Contains("Project name: [Bracket job]", second);
        Assert.DoesNotContain("WelcomeModalPage", second);
    }
}
