/*
 * Runs the same client checks against each of the three server kinds, all served by the shared
 * local test server from ServerFixture. Build creates a client through that kind's connection
 * builder and derives the socket address from the HTTP address. Each test then drives the client
 * in the order the app uses: check online, pick a printer, then refresh or list, and for the
 * listening test start and stop. Some cases use the server root or the fixture's dead port
 * instead, to see how the clients behave when refused or unreachable.
 */
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Events;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Repetier;
using TelmeNia.API.Repetier.Models;

namespace Clients.Tests;

/// <summary>
/// Joining the collection makes every class in it share one ServerFixture instance, which is
/// started once before the first test.
/// </summary>
[Collection(ServerCollection.Name)]
public class Print3dServerClientTests(ServerFixture server)
{
    public static TheoryData<Print3dServerTarget> Targets => [Print3dServerTarget.Moonraker, Print3dServerTarget.RepetierServerPro, Print3dServerTarget.OctoPrint];

    /// <summary>A client made as the new-server page makes it, below a path of its own on the server.</summary>
    static Print3dServerClient Build(Print3dServerTarget target, string address, string key = "test-key", int poll = 1, int push = 1)
    {
        string socket = address.Replace("http", "ws");
        return target switch
        {
            Print3dServerTarget.Moonraker => new MoonrakerClient.MoonrakerConnectionBuilder().WithApiKey(key).WithServerAddress(address)
                .WithName("Moonraker").WithWebSocket($"{socket}/websocket").WithRefreshInterval(poll, push).Build(),
            Print3dServerTarget.RepetierServerPro => new RepetierClient.RepetierConnectionBuilder().WithApiKey(key).WithServerAddress(address)
                .WithName("Repetier").WithWebSocket($"{socket}/socket").WithRefreshInterval(poll, push).Build(),
            _ => new OctoPrintClient.OctoPrintConnectionBuilder().WithApiKey(key).WithServerAddress(address)
                .WithName("OctoPrint").WithWebSocket($"{socket}/sockjs/websocket").WithRefreshInterval(poll, push).Build(),
        };
    }

    [Theory, MemberData(nameof(Targets))]
    public async Task Refresh_ShowsPrintersFilesJobsAndTemperaturesOfTheServer(Print3dServerTarget target)
    {
        IPrint3dServerClient client = Build(target, $"{server.Address}/{target}");
        List<HeaterChangedEventArgs> heaters = [];
        client.HeaterChanged += (_, e) => heaters.Add(e);

        // One successful check leaves PingCounter at 1.
        await client.CheckOnlineAsync(2500);
        Assert.True(client.IsOnline);
        Assert.Equal(1, client.PingCounter);
        // With -1 and true, the client ends up with the first listed printer, "voron", as active,
        // and the later asserts rely on that.
        await client.SetPrinterActiveAsync(-1, true);
        await client.RefreshAllAsync();

        Assert.Equal(["voron", "mk3s", "ender3"], client.Printers.Select(p => p.Slug));
        Assert.Equal("voron", client.ActivePrinter?.Slug);
        Assert.Equal(["frame_corner.gcode", "cable_clip.gcode", "skirt_duct.gcode"], client.Files.Select(f => f.FileName));
        IGcode corner = client.Files[0];
        // Print time, filament, volume and group of the first file come through the same for all
        // three kinds; only for RepetierServerPro is the file a RepetierModel.
        Assert.Equal((7200d, 6120d, 18250d, "Frame"), (corner.PrintTime, corner.Filament, corner.Volume, corner.Group));
        Assert.Equal(target == Print3dServerTarget.RepetierServerPro, corner is RepetierModel);
        Assert.Equal(["Accessories", "Frame"], client.Groups.Select(g => g.Name));
        Assert.Equal(["frame_corner.gcode", "cable_clip.gcode"], client.Jobs.Select(j => j.FileName));
        Assert.True(client.IsPrinting);
        Assert.Equal("frame_corner.gcode", client.ActiveJob?.FileName);
        Assert.InRange(client.ActiveJob!.DonePercentage!.Value, 0, 1);
        Assert.Equal(240, client.ActiveToolhead?.TempSet);
        // Heater events for the bed and then the chamber are raised during the refresh, so the
        // handler must be attached before RefreshAllAsync to catch them.
        Assert.Equal([Printer3dHeaterType.HeatedBed, Printer3dHeaterType.HeatedChamber], heaters.Select(h => h.Type));
        Assert.Equal(100, heaters[0].Heater?.TempSet);
        Assert.Single(client.WebCams);
        Assert.Equal(16_000_000_000 - 8_530_000, client.FreeDiskSpace);
        Assert.Equal(16_000_000_000, client.TotalDiskSpace);
    }

    [Theory, MemberData(nameof(Targets))]
    public async Task ServerThatIsNotThere_IsOfflineAndListsNothing(Print3dServerTarget target)
    {
        IPrint3dServerClient client = Build(target, server.DeadAddress);
        List<EventArgs> errors = [];
        client.Error += (_, e) => errors.Add(e);

        // A failed online check only clears IsOnline and IsConnecting; it raises no Error event
        // and counts no ping.
        await client.CheckOnlineAsync(10);
        Assert.False(client.IsOnline);
        Assert.False(client.IsConnecting);
        Assert.Equal(0, client.PingCounter);
        Assert.Empty(errors);

        // A failed request, unlike the online check, returns an empty list and raises exactly one
        // Error event carrying ErrorEventArgs.
        Assert.Empty(await client.GetPrintersAsync());
        Assert.IsType<ErrorEventArgs>(Assert.Single(errors));
        await client.SetPrinterActiveAsync(-1, true);
        Assert.Null(client.ActivePrinter);
        Assert.Empty(await client.GetFilesAsync());
    }

    [Theory, MemberData(nameof(Targets))]
    public async Task WrongKey_IsOnlineButRefused(Print3dServerTarget target)
    {
        // The client is built at the server root with a bad key, and kept as the concrete type so
        // ApiKey can be changed and the key checked.
        Print3dServerClient client = Build(target, server.Address, key: "wrong");
        // The online check succeeds whatever the key, so IsOnline alone does not prove access.
        await client.CheckOnlineAsync(10);
        Assert.True(client.IsOnline);
        Assert.False(await client.CheckIfApiIsValidAsync(10));
        Assert.True(client.AuthenticationFailed);
        Assert.Empty(await client.GetPrintersAsync());

        client.ApiKey = "test-key";
        Assert.True(await client.CheckIfApiIsValidAsync(10));
        Assert.False(client.AuthenticationFailed);
    }

    [Fact]
    public async Task PickingAPrinterBySlug_ListsItsFiles()
    {
        IPrint3dServerClient client = Build(Print3dServerTarget.OctoPrint, server.Address);
        Assert.True(client.IsReady);
        Assert.Equal(3, (await client.GetPrintersAsync()).Count);
        Assert.Empty(await client.GetFilesAsync());

        await client.SetPrinterActiveAsync("mk3s", false);
        IGcode benchy = Assert.Single(await client.GetFilesAsync());
        Assert.Equal(("benchy.gcode", 6300d, 5200d), (benchy.FileName, benchy.PrintTime, benchy.Filament));
        Assert.Equal(["Tests"], (await client.GetModelGroupsAsync()).Select(g => g.Name));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Listening_FollowsTheRunningJob(bool shortPolling)
    {
        // Only the chosen way is fast: polling every second and pushes every minute, or the other way round.
        IPrint3dServerClient client = Build(Print3dServerTarget.Moonraker, $"{server.Address}/moonraker", poll: shortPolling ? 1 : 60, push: shortPolling ? 60 : 1);
        await client.SetPrinterActiveAsync(-1, true);
        await client.RefreshAllAsync();
        // The duration taken from the refresh is the baseline that a later update must exceed.
        double before = client.ActiveJob!.PrintDuration!.Value;
        // RunContinuationsAsynchronously keeps the awaiting test from resuming inside the client's
        // event handler.
        TaskCompletionSource<IToolhead?> toolhead = new(TaskCreationOptions.RunContinuationsAsynchronously);
        client.ToolheadChanged += (_, e) =>
        {
            // Only a toolhead event seen after the job's duration has grown past the baseline
            // counts, which proves an update came in through listening.
            if (client.ActiveJob?.PrintDuration > before) toolhead.TrySetResult(e.Toolhead);
        };

        await client.StartListeningAsync(shortPolling: shortPolling);
        Assert.True(client.IsListening);
        // The 5 s limit is well above the fast interval of 1 s in either mode.
        Assert.Equal(240, (await toolhead.Task.WaitAsync(TimeSpan.FromSeconds(5)))?.TempSet);

        await client.StopListeningAsync();
        Assert.False(client.IsListening);
    }

    [Fact]
    public void ConvertStackToPath_JoinsFoldersFromTheRoot()
    {
        Stack<string> folders = new();
        Assert.Equal(string.Empty, Print3dServerClient.ConvertStackToPath(folders, "/"));
        folders.Push("parts");
        folders.Push("brackets");
        // Folders are joined from the bottom of the stack up: "parts", pushed first, leads the
        // path, and the empty stack above gave an empty string.
        Assert.Equal("parts/brackets", Print3dServerClient.ConvertStackToPath(folders, "/"));
    }
}
