using TelmeNia.API.Print3dServer.Core.Interfaces;

namespace TelmeNia.API.Print3dServer.Core.Events;

/// <summary>
/// Raised when the temperatures of the active printer's toolhead change.
/// </summary>
public class ToolheadChangedEventArgs(IToolhead? toolhead) : EventArgs
{
    public IToolhead? Toolhead { get; } = toolhead;
}
