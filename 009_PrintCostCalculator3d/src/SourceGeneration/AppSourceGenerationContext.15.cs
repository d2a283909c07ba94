using System.Text.Json.Serialization;
using TelmeNia.API.REST;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Moonraker;
using TelmeNia.API.Repetier;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using PrintCostCalculator3d.Utilities;

namespace PrintCostCalculator3d.SourceGeneration
{
    [JsonSerializable(typeof(List<IPrint3dServerClient>))]

    [JsonSerializable(typeof(OctoPrintClient))]

    [JsonSerializable(typeof(MoonrakerClient))]
    [JsonSerializable(typeof(RepetierClient))]

    [JsonSerializable(typeof(SecretAppSetting))]
    [JsonSerializable(typeof(RestApiClient))]
    [JsonSerializable(typeof(Print3dServerClient))]
    [JsonSerializable(typeof(Version))]
    [JsonSourceGenerationOptions(WriteIndented = true)]
    public partial class AppSourceGenerationContext : JsonSerializerContext
    {

    }
}
