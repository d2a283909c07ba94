using System.ComponentModel;
using TelmeNia.API.Print3dServer.Core.Enums;

namespace TelmeNia.API.Print3dServer.Core.Interfaces;

/// <summary>Anything a print server lists, identified by a Guid.</summary>
public interface IPrint3dBase : INotifyPropertyChanged
{
    Guid Id { get; set; }
}

/// <summary>A printer driven by a print server, addressed by its slug.</summary>
public interface IPrinter3d : IPrint3dBase
{
    string Name { get; }
    string Slug { get; }
    bool IsOnline { get; }
}

/// <summary>A sliced file stored on a print server.</summary>
public interface IGcode : IPrint3dBase
{
    string FileName { get; }
    /// <summary>The folder (model group) the file is in.</summary>
    string Group { get; }
    /// <summary>Printed volume in mm³.</summary>
    double Volume { get; }
    /// <summary>Filament length in mm.</summary>
    double Filament { get; }
    /// <summary>Estimated print time in seconds.</summary>
    double PrintTime { get; }
    /// <summary>Last change, in seconds since 1970-01-01 UTC.</summary>
    double? Modified { get; }
    /// <summary>Upload time, in seconds since 1970-01-01 UTC.</summary>
    double? Created { get; }
    byte[]? Image { get; }
    byte[]? Thumbnail { get; }
    GcodeImageType ImageType { get; }
}

/// <summary>A folder of gcode files on a print server.</summary>
public interface IGcodeGroup : IPrint3dBase
{
    string Name { get; }
    string Path { get; }
}

/// <summary>Temperatures of a printer's toolhead in °C.</summary>
public interface IToolhead
{
    double? TempRead { get; }
    double? TempSet { get; }
}

/// <summary>Temperatures of a heated bed or chamber in °C.</summary>
public interface IHeaterComponent
{
    double? TempRead { get; }
    double? TempSet { get; }
}

/// <summary>A camera the print server offers.</summary>
public interface IWebCamConfig : IPrint3dBase
{
    string Alias { get; }
    Uri? WebCamUrlDynamic { get; }
}

/// <summary>A print job of a printer (running, queued or done).</summary>
public interface IPrint3dJobStatus : IPrint3dBase
{
    string JobId { get; }
    string FileName { get; }
    /// <summary>Percent done (0-100).</summary>
    double? Done { get; }
    /// <summary>Share done (0-1), as a progress bar takes it.</summary>
    double? DonePercentage { get; }
    /// <summary>Seconds printed so far.</summary>
    double? PrintDuration { get; }
    /// <summary>Seconds the whole print takes.</summary>
    double? TotalPrintDuration { get; }
    /// <summary>Expected end, in seconds since 1970-01-01 UTC.</summary>
    double? EndTime { get; }
}
