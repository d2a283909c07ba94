using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.SourceGeneration
{
    [JsonSourceGenerationOptions(WriteIndented = true)]
    [JsonSerializable(typeof(Version))]
    [JsonSerializable(typeof(PrintCostCalculator3d.Utilities.SecretAppSetting))]
    [JsonSerializable(typeof(TelmeNia.API.REST.RestApiClient))]
    [JsonSerializable(typeof(TelmeNia.API.Print3dServer.Core.Print3dServerClient))]
    [JsonSerializable(typeof(TelmeNia.API.Repetier.RepetierClient))]
    [JsonSerializable(typeof(TelmeNia.API.Moonraker.MoonrakerClient))]
    [JsonSerializable(typeof(TelmeNia.API.OctoPrint.OctoPrintClient))]
    [JsonSerializable(typeof(List<TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient>))]
    
    public partial class AppSourceGenerationContext : JsonSerializerContext
    {
    }
}
