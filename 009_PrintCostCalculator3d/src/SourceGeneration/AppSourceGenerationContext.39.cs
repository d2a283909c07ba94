using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Print3dServer.Core.Models.Server;
using TelmeNia.API.Repetier;
using TelmeNia.API.REST;
using PrintCostCalculator3d.Utilities;
using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.SourceGeneration
{
    // Some parts detected by .NET to be reflection based - Using the source generators allows to circumvent the issue!
    [JsonSerializable(typeof(Version))]
    [JsonSerializable(typeof(SecretAppSetting))]
    [JsonSerializable(typeof(RestApiClient))]
    [JsonSerializable(typeof(Print3dServerClient))]
    [JsonSerializable(typeof(RepetierClient))]
    [JsonSerializable(typeof(MoonrakerClient))]
    [JsonSerializable(typeof(OctoPrintClient))]
    [JsonSerializable(typeof(List<IPrint3dServerClient>))]
    [JsonSourceGenerationOptions(WriteIndented = true)]
    public partial class AppSourceGenerationContext : JsonSerializerContext { }
}
