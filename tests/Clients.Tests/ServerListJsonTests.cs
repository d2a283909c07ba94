/*
 * Checks that the saved server list round-trips through System.Text.Json with the same client
 * kinds and settings. ServerListContext declares the interface lists and each concrete client as
 * roots. The test writes three clients, reads them back into an ObservableCollection, and compares
 * kind, Id, name, address, key, intervals and socket URI. Runtime state such as IsOnline and Files
 * stays out of the JSON, and the reflection-based serializer must keep the kinds too.
 */
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Text.Json.Serialization;
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Repetier;

namespace Clients.Tests;

/// <summary>The roots the app's AppSourceGenerationContext declares for the saved print servers.</summary>
[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(List<IPrint3dServerClient>))]
[JsonSerializable(typeof(ObservableCollection<IPrint3dServerClient>))]
[JsonSerializable(typeof(TelmeNia.API.REST.RestApiClient))]
[JsonSerializable(typeof(TelmeNia.API.Print3dServer.Core.Print3dServerClient))]
[JsonSerializable(typeof(MoonrakerClient))]
[JsonSerializable(typeof(RepetierClient))]
[JsonSerializable(typeof(OctoPrintClient))]
partial class ServerListContext : JsonSerializerContext { }

public class ServerListJsonTests
{
    [Fact]
    public void SavedServerList_ReadsBackAsTheSameClients()
    {
        List<IPrint3dServerClient> saved =
        [
            new MoonrakerClient.MoonrakerConnectionBuilder().WithApiKey("k1").WithServerAddress("http://127.0.0.1:8765/moonraker")
                .WithName("Voron").WithWebSocket("ws://127.0.0.1:8765/moonraker/websocket").WithRefreshInterval(3, 7).Build(),
            new RepetierClient.RepetierConnectionBuilder().WithApiKey("k2").WithServerAddress("http://127.0.0.1:3344").WithName("Repetier").Build(),
            new OctoPrintClient.OctoPrintConnectionBuilder().WithApiKey("k3").WithServerAddress("http://127.0.0.1:80").WithName("Octo").Build(),
        ];
        // The file is added only to show that Files is not written and comes back empty.
        saved[0].Files.Add(new TelmeNia.API.Print3dServer.Core.Models.ServerGcode());

        string json = JsonSerializer.Serialize(saved, ServerListContext.Default.ListIPrint3dServerClient);
        Assert.DoesNotContain("isOnline", json, StringComparison.OrdinalIgnoreCase);
        Assert.DoesNotContain("Files", json);
        ObservableCollection<IPrint3dServerClient> read = JsonSerializer.Deserialize(json, ServerListContext.Default.ObservableCollectionIPrint3dServerClient)!;

        Assert.Equal([typeof(MoonrakerClient), typeof(RepetierClient), typeof(OctoPrintClient)], read.Select(c => c.GetType()));
        MoonrakerClient voron = Assert.IsType<MoonrakerClient>(read[0]);
        // WithRefreshInterval(3, 7) comes back as RefreshInterval 3 and OnRefreshInterval 7, and
        // the Id made by the builder is kept.
        Assert.Equal((saved[0].Id, "Voron", "http://127.0.0.1:8765/moonraker", "k1", 3, 7),
            (voron.Id, voron.ServerName, voron.ApiTargetPath, voron.ApiKey, voron.RefreshInterval, voron.OnRefreshInterval));
        Assert.Equal("ws://127.0.0.1:8765/moonraker/websocket", voron.WebSocketTargetUri);
        Assert.Empty(voron.Files);

        // Deleting a server removes the read-back copy from the saved list (same kind and Id).
        Assert.True(saved.Remove(read[1]));
        // Removing index 1 shifts the third client to index 1, which the reflection check below
        // reads.
        Assert.DoesNotContain(saved, c => c is RepetierClient);

        // Without a generated context (reflection) the kind is kept as well.
        Assert.IsType<OctoPrintClient>(JsonSerializer.Deserialize<List<IPrint3dServerClient>>(JsonSerializer.Serialize(saved))![1]);
    }
}
