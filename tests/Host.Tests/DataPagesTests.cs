using MauiHost;
using PrintCostCalculator3d.Host;

namespace Host.Tests;

/// <summary>The data pages from the start program: the Pro overlay covers, a row's swipe items are chosen by name.</summary>
public class DataPagesTests
{
    static async Task<(Session session, StringWriter output)> Start()
    {
        MauiPlatform.Install(Path.Combine(Path.GetTempPath(), "host-tests", Guid.NewGuid().ToString("N")), typeof(PrintCostCalculator3d.App).Assembly);
        StringWriter output = new();
        Session session = new(output);
        Assert.True(await session.Start(PrintCostCalculator3d.MauiProgram.CreateMauiApp()));
        foreach (string line in new[] { "wait WelcomeModalPage", "back", "wait InitialSetupModalPage", "back", "wait Berechnen" })
            await session.Run(line);
        return (session, output);
    }

    /// <summary>In Lite the items page's + lies under the Pro overlay and takes no tap; the overlay's own button does.</summary>
    [Fact]
    public async Task TheProOverlayCoversTheAddButtonAndItsOwnButtonAnswers()
    {
        (Session session, StringWriter output) = await Start();
        using (session)
        {
            foreach (string line in new[] { "open ItemsPage", "tap (icon)", "tap Button go pro", "-" })
                await session.Run(line);
            Assert.Contains("[(icon) Plus] (covered)", output.ToString());
            Assert.Contains("? (icon) Plus is covered", output.ToString());
            Assert.Contains("! alert: Open external uri", output.ToString());
            Assert.DoesNotContain("NewItemModalPage", output.ToString());
            await session.Run("quit");
        }
    }

    /// <summary>A tap on a material's row asks nothing; its Edit swipe item opens the material's dialog, and the change is listed.</summary>
    [Fact]
    public async Task ARowsEditItemEditsTheEntryAndATapOnTheRowDeletesNothing()
    {
        (Session session, StringWriter output) = await Start();
        using (session)
        {
            foreach (string line in new[] { "open MaterialsPage", "tap (icon)", "type Name = PLA", "type Price = 20", "type Package size = 1000", "tap Save",
                "wait PLA", "tap PLA", "choose PLA = Edit", "wait Name: [PLA]", "type Price = 25", "tap Save", "wait $25.00" })
                await session.Run(line);
            Assert.Contains("(swipe: Delete | Edit) (menu: Edit | Delete)", output.ToString());
            Assert.DoesNotContain("alert: Delete", output.ToString());
            Assert.Contains("- PLA | $25.00", await session.Screen());
            await session.Run("quit");
        }
    }
}
