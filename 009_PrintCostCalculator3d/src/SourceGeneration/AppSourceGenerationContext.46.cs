using TelmeNia.API.REST;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Moonraker;
using TelmeNia.API.Repetier;
using TelmeNia.API.OctoPrint;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.SourceGeneration
{
    // Types in here can be used in System.Text.Json source generation
    // https://learn.microsoft.com/dotnet/standard/serialization/system-text-json-source-generation
    [JsonSerializable(typeof(Version))]
    [JsonSerializable(typeof(SecretAppSetting))]
    [JsonSerializable(typeof(RestApiClient))]
    [JsonSerializable(typeof(Print3dServerClient))]
    [JsonSerializable(typeof(RepetierClient))]
    [JsonSerializable(typeof(MoonrakerClient))]
    [JsonSerializable(typeof(OctoPrintClient))]
    [JsonSerializable(typeof(List<IPrint3dServerClient>))]
    [JsonSourceGenerationOptions(WriteIndented = true)]
    public partial class AppSourceGenerationContext : JsonSerializerContext
    { }
}
