using System.Collections.Generic;
using PrintCostCalculator3d.Utilities;
using System.Text.Json.Serialization;
using TelmeNia.API.REST;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Repetier;
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;

namespace PrintCostCalculator3d.SourceGeneration
{
    [JsonSerializable(typeof(System.Version))]
    [JsonSerializable(typeof(SecretAppSetting))]

    // External Library (API)
    [JsonSerializable(typeof(RestApiClient))]
    [JsonSerializable(typeof(Print3dServerClient))]
    [JsonSerializable(typeof(RepetierClient))]
    [JsonSerializable(typeof(MoonrakerClient))]
    [JsonSerializable(typeof(OctoPrintClient))]
    [JsonSerializable(typeof(List<IPrint3dServerClient>))]
    [JsonSourceGenerationOptions(WriteIndented = true)]
    public partial class AppSourceGenerationContext : JsonSerializerContext
    {
    }
}
