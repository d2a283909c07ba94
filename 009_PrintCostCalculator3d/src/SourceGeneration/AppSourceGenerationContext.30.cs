using System.Text.Json.Serialization;
using TelmeNia.API.REST;
using TelmeNia.API.REST.Interfaces;
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Repetier;
using System.Collections.Concurrent;
using PrintCostCalculator3d.Utilities;
using System.Collections.Generic;

namespace PrintCostCalculator3d.SourceGeneration;

[JsonSerializable(typeof(Version))]
[JsonSourceGenerationOptions(WriteIndented = true)]
// Preferences
[JsonSerializable(typeof(SecretAppSetting))]
// Clients
[JsonSerializable(typeof(RestApiClient))]
[JsonSerializable(typeof(Print3dServerClient))]
[JsonSerializable(typeof(RepetierClient))]
[JsonSerializable(typeof(MoonrakerClient))]
[JsonSerializable(typeof(OctoPrintClient))]
// Core
[JsonSerializable(typeof(List<IPrint3dServerClient>))]
public partial class AppSourceGenerationContext : JsonSerializerContext
{ }
