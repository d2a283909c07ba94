namespace PrintCostCalculator3d.SourceGeneration;

using System.Text.Json.Serialization; // JsonSerializableAttribute, JsonSourceGenerationOptionsAttribute
using PrintCostCalculator3d.Utilities;
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Repetier;
using TelmeNia.API.REST;

// https://devblogs.microsoft.com/dotnet/try-the-new-system-text-json-source-generator
// https://learn.microsoft.com/en-us/dotnet/standard/serialization/system-text-json/source-generation-modes
// https://learn.microsoft.com/de-de/dotnet/standard/serialization/system-text-json/source-generation
// Rebuild or run the app to update the context
[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Version))]
[JsonSerializable(typeof(SecretAppSetting))]
// Rest
[JsonSerializable(typeof(RestApiClient))]
[JsonSerializable(typeof(Print3dServerClient))]
[JsonSerializable(typeof(RepetierClient))]
[JsonSerializable(typeof(MoonrakerClient))]
[JsonSerializable(typeof(OctoPrintClient))]
[JsonSerializable(typeof(List<IPrint3dServerClient>))]
public partial class AppSourceGenerationContext : JsonSerializerContext;
