using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Repetier.Models;

namespace TelmeNia.API.Repetier;

/// <summary>
/// Client of a Repetier-Server Pro; its websocket is at <c>{address}/socket</c> and its files are <see cref="RepetierModel"/>s.
/// </summary>
public partial class RepetierClient() : Print3dServerClient(Print3dServerTarget.RepetierServerPro)
{
    protected override async Task<List<IGcode>?> FetchFilesAsync(string route) =>
        (await GetAsync<List<RepetierModel>>(route).ConfigureAwait(false))?.ToList<IGcode>();

    public class RepetierConnectionBuilder : ConnectionBuilderBase<RepetierClient, RepetierConnectionBuilder> { }
}
