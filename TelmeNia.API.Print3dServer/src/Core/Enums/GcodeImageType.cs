namespace TelmeNia.API.Print3dServer.Core.Enums;

/// <summary>
/// Which picture of a gcode file a view shows: the full image or the small thumbnail.
/// </summary>
public enum GcodeImageType
{
    Image,
    Thumbnail,
}
