using System.Collections.ObjectModel;
using System.Text.Json.Serialization;
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Events;
using TelmeNia.API.Repetier;
using TelmeNia.API.REST.Interfaces;

namespace TelmeNia.API.Print3dServer.Core.Interfaces;

/// <summary>
/// A client of one print server. The app keeps its servers as a JSON list of this interface, so each
/// concrete client is written with its kind under "$target" and read back as that type.
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "$target")]
[JsonDerivedType(typeof(MoonrakerClient), nameof(Print3dServerTarget.Moonraker))]
[JsonDerivedType(typeof(RepetierClient), nameof(Print3dServerTarget.RepetierServerPro))]
[JsonDerivedType(typeof(OctoPrintClient), nameof(Print3dServerTarget.OctoPrint))]
public interface IPrint3dServerClient : IRestApiClient
{
    #region Settings
    Guid Id { get; set; }
    string ServerName { get; set; }
    /// <summary>The server's base address as the user typed it.</summary>
    string ApiTargetPath { get; set; }
    string ApiKey { get; set; }
    /// <summary>Seconds between two status polls while listening by polling.</summary>
    int RefreshInterval { get; set; }
    /// <summary>Seconds between two status messages the server pushes while listening over the websocket.</summary>
    int OnRefreshInterval { get; set; }
    Print3dServerTarget Target { get; }
    /// <summary>True when an address and a key are set.</summary>
    bool IsReady { get; }
    #endregion

    #region State
    bool IsListening { get; }
    bool IsPrinting { get; }
    bool IsRefreshing { get; }
    IPrinter3d? ActivePrinter { get; set; }
    ObservableCollection<IPrinter3d> Printers { get; }
    ObservableCollection<IGcode> Files { get; }
    ObservableCollection<IGcodeGroup> Groups { get; }
    ObservableCollection<IWebCamConfig> WebCams { get; }
    ObservableCollection<IPrint3dJobStatus> Jobs { get; }
    IPrint3dJobStatus? ActiveJob { get; }
    IToolhead? ActiveToolhead { get; }
    IHeaterComponent? ActiveHeatedBed { get; }
    IHeaterComponent? ActiveHeatedChamber { get; }
    byte[]? CurrentPrintImage { get; }
    long TotalDiskSpace { get; }
    long FreeDiskSpace { get; }
    #endregion

    #region Events
    event EventHandler? Error;
    event EventHandler<ToolheadChangedEventArgs>? ToolheadChanged;
    event EventHandler<HeaterChangedEventArgs>? HeaterChanged;
    #endregion

    #region Methods
    Task CheckOnlineAsync(int timeout = 0);
    Task<List<IPrinter3d>> GetPrintersAsync();
    /// <summary>Makes the printer at <paramref name="index"/> active; -1 takes the first online printer.</summary>
    Task SetPrinterActiveAsync(int index = -1, bool refreshPrinterList = true);
    Task SetPrinterActiveAsync(string slug, bool refreshPrinterList = true);
    Task<List<IGcode>> GetFilesAsync();
    Task<List<IGcodeGroup>> GetModelGroupsAsync();
    Task RefreshAllAsync();
    /// <summary>Starts live updates: by polling the status (<paramref name="shortPolling"/>) or over the server's websocket.</summary>
    Task StartListeningAsync(bool shortPolling = false);
    Task StopListeningAsync();
    #endregion
}
