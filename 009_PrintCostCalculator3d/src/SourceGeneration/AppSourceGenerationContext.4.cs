using System.Text.Json.Serialization;
using TelmeNia.API.Repetier;
using TelmeNia.API.REST;
using PrintCostCalculator3d.Utilities;

namespace PrintCostCalculator3d.SourceGeneration;

// entry point for JSON source generation
[JsonSerializable(typeof(Version))]
// Rest API client
[JsonSerializable(typeof(SecretAppSetting))]
[JsonSerializable(typeof(RestApiClient))]
// Print3dServer API
[JsonSerializable(typeof(TelmeNia.API.Print3dServer.Core.Print3dServerClient))]
[JsonSerializable(typeof(TelmeNia.API.Repetier.RepetierClient))]
[JsonSerializable(typeof(TelmeNia.API.Moonraker.MoonrakerClient))]
[JsonSerializable(typeof(TelmeNia.API.OctoPrint.OctoPrintClient))]
[JsonSerializable(typeof(List<TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient>))]
[JsonSourceGenerationOptions(WriteIndented = true)]
public partial class AppSourceGenerationContext : JsonSerializerContext
{
}
