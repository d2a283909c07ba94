using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.SourceGeneration
{
    [JsonSerializable(typeof(System.Version))]
    [JsonSerializable(typeof(global::PrintCostCalculator3d.Utilities.SecretAppSetting))]
    [JsonSerializable(typeof(global::TelmeNia.API.REST.RestApiClient))]
    [JsonSerializable(typeof(global::TelmeNia.API.Print3dServer.Core.Print3dServerClient))]
    [JsonSerializable(typeof(global::TelmeNia.API.Repetier.RepetierClient))]
    [JsonSerializable(typeof(global::TelmeNia.API.Moonraker.MoonrakerClient))]
    [JsonSerializable(typeof(global::TelmeNia.API.OctoPrint.OctoPrintClient))]
    [JsonSerializable(typeof(global::System.Collections.Generic.List<global::TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient>))]
    [JsonSourceGenerationOptions(WriteIndented = true)]
    public partial class AppSourceGenerationContext : JsonSerializerContext
    {

    }
}
