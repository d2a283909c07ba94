using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Enums;

namespace TelmeNia.API.Moonraker;

/// <summary>
/// Client of a Moonraker (Klipper) print server; its websocket is at <c>{address}/websocket</c>.
/// </summary>
public partial class MoonrakerClient() : Print3dServerClient(Print3dServerTarget.Moonraker)
{
    public class MoonrakerConnectionBuilder : ConnectionBuilderBase<MoonrakerClient, MoonrakerConnectionBuilder> { }
}
