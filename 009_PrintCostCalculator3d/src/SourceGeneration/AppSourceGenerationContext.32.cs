using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.REST;
using TelmeNia.API.Repetier;
using PrintCostCalculator3d.Utilities;
using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.SourceGeneration
{
    [JsonSourceGenerationOptions(WriteIndented = true)]
    [JsonSerializable(typeof(Version))]
    [JsonSerializable(typeof(SecretAppSetting))]
    [JsonSerializable(typeof(RestApiClient))]
    [JsonSerializable(typeof(Print3dServerClient))]
    [JsonSerializable(typeof(RepetierClient))]
    [JsonSerializable(typeof(MoonrakerClient))]
    [JsonSerializable(typeof(OctoPrintClient))]
    [JsonSerializable(typeof(List<IPrint3dServerClient>))]
    public partial class AppSourceGenerationContext : JsonSerializerContext
    {
    }
}
