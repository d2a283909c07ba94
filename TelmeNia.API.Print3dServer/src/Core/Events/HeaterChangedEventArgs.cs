using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Interfaces;

namespace TelmeNia.API.Print3dServer.Core.Events;

/// <summary>
/// Raised when a heater (bed or chamber) of the active printer changes.
/// </summary>
public class HeaterChangedEventArgs(Printer3dHeaterType type, IHeaterComponent? heater) : EventArgs
{
    public Printer3dHeaterType Type { get; } = type;
    public IHeaterComponent? Heater { get; } = heater;
}
