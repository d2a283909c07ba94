using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Enums;

namespace TelmeNia.API.OctoPrint;

/// <summary>
/// Client of an OctoPrint server; its websocket is at <c>{address}/sockjs/websocket</c>.
/// </summary>
public partial class OctoPrintClient() : Print3dServerClient(Print3dServerTarget.OctoPrint)
{
    public class OctoPrintConnectionBuilder : ConnectionBuilderBase<OctoPrintClient, OctoPrintConnectionBuilder> { }
}
