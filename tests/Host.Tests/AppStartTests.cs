using System.Diagnostics;
using PrintCostCalculator3d.Host;

// The tests share the platform stand-in (one window, one dispatcher): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Host.Tests;

/// <summary>The app's own start, run by the start program, and a second start over the same data folder.</summary>
public class AppStartTests
{
    [Fact]
    public async Task StartShowsLoadingPageThenCalculatorPageAndTheNextStartFindsWhatWasTyped()
    {
        string data = Path.Combine(Path.GetTempPath(), "host-tests", Guid.NewGuid().ToString("N"));
        // Each start is a process of its own (the app keeps static state between starts in one process).
        // The first-run dialogs open over the calculator (the program shows the page on top) and close with back.
        string shown = await Run(data, "wait WelcomeModalPage", "back", "wait InitialSetupModalPage", "back", "wait CalculatorPage",
            "open Settings", "tap Project name", "type Project name = Bracket job", "quit");
        Assert.InRange(shown.IndexOf("LoadingPage ==", StringComparison.Ordinal), 0, shown.LastIndexOf("CalculatorPage ==", StringComparison.Ordinal));
        // The database lies in the data folder (the app's sandbox), not in the user's own folders.
        Assert.True(File.Exists(Path.Combine(data, ".local", "share", "3dPrintCostCalculator3", "db", "pcc3.db3")));
        // Then a settings page takes a value.
        Assert.Contains("Project name: [Bracket job]", shown);

        // The next start over the same folder finds it (and no first-run dialog).
        string second = await Run(data, "wait CalculatorPage", "open Settings", "tap Project name", "quit");
        Assert.Contains("Project name: [Bracket job]", second);
        Assert.DoesNotContain("WelcomeModalPage", second);
    }

    /// <summary>Runs the start program over <paramref name="data"/> with the typed <paramref name="lines"/>; returns what it showed.</summary>
    static async Task<string> Run(string data, params string[] lines)
    {
        string script = Path.GetTempFileName();
        await File.WriteAllLinesAsync(script, lines);
        ProcessStartInfo start = new(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true };
        foreach (string arg in new[] { typeof(Session).Assembly.Location, "--data", data, "--script", script }) start.ArgumentList.Add(arg);
        using Process program = Process.Start(start)!;
        string shown = await program.StandardOutput.ReadToEndAsync();
        await program.WaitForExitAsync();
        return shown;
    }
}
