namespace PrintCostCalculator3d.SourceGeneration
{
    using System;
    using System.Collections.Generic;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;
    using PrintCostCalculator3d.Utilities;
    using TelmeNia.API.Moonraker;
    using TelmeNia.API.OctoPrint;
    using TelmeNia.API.Print3dServer.Core;
    using TelmeNia.API.Print3dServer.Core.Interfaces;
    using TelmeNia.API.Repetier;

    [JsonSourceGenerationOptions(WriteIndented = true)]
    [JsonSerializable(typeof(Version))]
    [JsonSerializable(typeof(SecretAppSetting))]
    [JsonSerializable(typeof(TelmeNia.API.REST.RestApiClient))]
    [JsonSerializable(typeof(Print3dServerClient))]
    [JsonSerializable(typeof(RepetierClient))]
    [JsonSerializable(typeof(MoonrakerClient))]
    [JsonSerializable(typeof(OctoPrintClient))]
    [JsonSerializable(typeof(List<IPrint3dServerClient>))]
    public partial class AppSourceGenerationContext : JsonSerializerContext
    {
    }
}
