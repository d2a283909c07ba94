namespace TelmeNia.API.Print3dServer.Core.Enums;

/// <summary>
/// Which heater a <see cref="Events.HeaterChangedEventArgs"/> reports.
/// </summary>
public enum Printer3dHeaterType
{
    HeatedBed,
    HeatedChamber,
}
