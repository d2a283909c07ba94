namespace TelmeNia.API.Print3dServer.Core.Enums;

/// <summary>
/// The kind of print server a client talks to; also the type name under which a saved client is written.
/// </summary>
public enum Print3dServerTarget
{
    Moonraker,
    RepetierServerPro,
    OctoPrint,
}
