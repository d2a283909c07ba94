using TelmeNia.API.Print3dServer.Core.Models;

namespace TelmeNia.API.Repetier.Models;

/// <summary>
/// A model (gcode file) stored on a Repetier-Server, as its client lists it.
/// </summary>
public partial class RepetierModel : ServerGcode
{
}
