#pragma warning disable CS8669

using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.SourceGeneration {
    // Base defaults:
    [JsonSerializable(typeof(System.Version))]

    // Project defaults:
    [JsonSerializable(typeof(PrintCostCalculator3d.Utilities.SecretAppSetting))]

    #region Clients
    [JsonSerializable(typeof(TelmeNia.API.REST.RestApiClient))]
    [JsonSerializable(typeof(TelmeNia.API.Print3dServer.Core.Print3dServerClient))]
    [JsonSerializable(typeof(TelmeNia.API.Repetier.RepetierClient))]
    [JsonSerializable(typeof(TelmeNia.API.Moonraker.MoonrakerClient))]
    [JsonSerializable(typeof(TelmeNia.API.OctoPrint.OctoPrintClient))]

    // Other
    [JsonSerializable(typeof(List<TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient>))]

    [JsonSourceGenerationOptions(WriteIndented = true)]
    #endregion
    public partial class AppSourceGenerationContext : JsonSerializerContext {
    }
}
