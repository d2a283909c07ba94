/*
 * Checks that the tap row runs its command with its parameter only when enabled and marks itself
 * as tapped.
 */
using TelmeNia.Shared.Controls;

namespace SharedUi.Tests;

public class ControlTests
{
    [Fact]
    public Task TappingASettingsRowMarksItAndRunsItsCommandUnlessDisabled() => Ui.Run(() =>
    {
        int runs = 0;
        var row = new TapAnimationGrid { Command = new Command(p => runs += (int)p!), CommandParameter = 1 };
        row.IsEnabled = false;
        row.OnTapped();
        Assert.Equal((0, false), (runs, row.Tapped));

        row.IsEnabled = true;
        // The tap arrives through the row's own gesture recognizer.
        row.GestureRecognizers.OfType<TapGestureRecognizer>().Single().Command!.Execute(null);
        Assert.Equal((1, true), (runs, row.Tapped));
    });
}
