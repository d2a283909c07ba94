/*
 * Holds the shapes the print-server clients read from a server's JSON answers and keep as state.
 * Each model except the last two implements one of the shared interfaces, and the toolkit's
 * [ObservableProperty] turns each lower-case field into a public property that raises
 * PropertyChanged, so a view bound through the interface sees updates. ServerPrinterStatus and
 * ServerDiskSpace are plain carriers, read once and copied into the client's own properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Interfaces;

namespace TelmeNia.API.Print3dServer.Core.Models;

// The objects the print-server clients read from a server's JSON answers (camelCase property names).

public partial class ServerPrinter : ObservableObject, IPrinter3d
{
    [ObservableProperty] Guid id;
    [ObservableProperty] string name = string.Empty;
    [ObservableProperty] string slug = string.Empty;
    [ObservableProperty] bool isOnline;
}

public partial class ServerGcode : ObservableObject, IGcode
{
    [ObservableProperty] Guid id;
    [ObservableProperty] string fileName = string.Empty;
    [ObservableProperty] string group = string.Empty;
    [ObservableProperty] double volume;
    [ObservableProperty] double filament;
    [ObservableProperty] double printTime;
    [ObservableProperty] double? modified;
    [ObservableProperty] double? created;
    /// <summary>
    /// Read with the file but not part of IGcode, so code that sees only the interface cannot reach
    /// it.
    /// </summary>
    [ObservableProperty] long size;
    [ObservableProperty] byte[]? image;
    [ObservableProperty] byte[]? thumbnail;
    [ObservableProperty] GcodeImageType imageType;
}

public partial class ServerGcodeGroup : ObservableObject, IGcodeGroup
{
    [ObservableProperty] Guid id;
    [ObservableProperty] string name = string.Empty;
    [ObservableProperty] string path = string.Empty;
}

public partial class ServerToolhead : ObservableObject, IToolhead
{
    /// <summary>
    /// Read but not compared; the client's change check looks only at the temperatures.
    /// </summary>
    [ObservableProperty] string name = string.Empty;
    [ObservableProperty] double? tempRead;
    [ObservableProperty] double? tempSet;
}

public partial class ServerHeater : ObservableObject, IHeaterComponent
{
    [ObservableProperty] double? tempRead;
    [ObservableProperty] double? tempSet;
}

public partial class ServerWebCam : ObservableObject, IWebCamConfig
{
    [ObservableProperty] Guid id;
    [ObservableProperty] string alias = string.Empty;
    [ObservableProperty] Uri? webCamUrlDynamic;
}

public partial class ServerJobStatus : ObservableObject, IPrint3dJobStatus
{
    [ObservableProperty] Guid id;
    [ObservableProperty] string jobId = string.Empty;
    [ObservableProperty] string fileName = string.Empty;
    [ObservableProperty] double? done;
    [ObservableProperty] double? donePercentage;
    [ObservableProperty] double? printDuration;
    [ObservableProperty] double? totalPrintDuration;
    [ObservableProperty] double? endTime;
}

/// <summary>What a server reports about one printer right now.</summary>
public class ServerPrinterStatus
{
    /// <summary>
    /// Copied into the client's IsPrinting on every status the client applies.
    /// </summary>
    public bool IsPrinting { get; set; }
    /// <summary>
    /// Null when no job is running; the client then also clears the current print image.
    /// </summary>
    public ServerJobStatus? Job { get; set; }
    /// <summary>
    /// May be empty; the client uses only the first entry, so an empty list clears the active
    /// toolhead.
    /// </summary>
    public List<ServerToolhead> Toolheads { get; set; } = [];
    /// <summary>
    /// Null when the printer reports no bed; the client treats null as a state of its own when it
    /// decides whether to raise HeaterChanged.
    /// </summary>
    public ServerHeater? HeatedBed { get; set; }
    public ServerHeater? HeatedChamber { get; set; }
}

/// <summary>Disk space of a print server in bytes.</summary>
public class ServerDiskSpace
{
    /// <summary>
    /// Copied into TotalDiskSpace and FreeDiskSpace only when the disk read succeeds.
    /// </summary>
    public long Total { get; set; }
    public long Free { get; set; }
}
