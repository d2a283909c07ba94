using MauiHost;
using PrintCostCalculator3d.Host;
using PrintCostCalculator3d.Models.Singleton;
using TelmeNia.Print3d.SQLite;

namespace Host.Tests;

/// <summary>The calculator's calculation tab, typed through the start program's session.</summary>
public class CalculatorTabTests
{
    /// <summary>
    /// A workstep picked in its select dialog is asked for once (also after a later dialog returns) and listed; Calculate opens
    /// the result dialog; the inputs are saved as a profile.
    /// </summary>
    [Fact]
    public async Task CalculationTabCalculatesAddsAWorkstepOnceAndSavesAProfile()
    {
        MauiPlatform.Install(Path.Combine(Path.GetTempPath(), "host-tests", Guid.NewGuid().ToString("N")), typeof(PrintCostCalculator3d.App).Assembly);
        StringWriter output = new();
        using Session session = new(output);
        Assert.True(await session.Start(PrintCostCalculator3d.MauiProgram.CreateMauiApp()));
        foreach (string line in new[] { "wait WelcomeModalPage", "back", "wait InitialSetupModalPage", "back", "wait Berechnen" })
            await session.Run(line);
        Workstep sanding = new() { Name = "Sanding", Price = 5 };
        await DatabaseHandler.Instance.SetWorkstepWithChildrenAsync(sanding);
        AppData.Worksteps = [sanding];
        foreach (string line in new[] { "type Projektname = Bracket", "tap Arbeitsschritt", "wait Sanding", "tap Sanding", "tap Button use selection", "2",
            "tap Berechnen", "wait Total workstep costs: [10]", "back", "tap Als Profil speichern", "Workshop", "wait" })
            await session.Run(line);
        Assert.Equal(1, output.ToString().Split("prompt: Enter value").Length - 1);
        Assert.Contains("Total workstep costs: [10]", output.ToString());
        Assert.Contains("- Sanding | 2", await session.Screen());
        Calculation3dProfile profile = Assert.Single(await DatabaseHandler.Instance.GetCalculationProfilesWithChildrenAsync());
        Assert.Equal(("Workshop", "Sanding"), (profile.Name, Assert.Single(profile.Worksteps).Workstep?.Name));
        await session.Run("quit");
    }
}
