using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.REST.Exceptions;
using TelmeNia.API.Repetier;
using TelmeNia.API.Repetier.Enums;
using TelmeNia.API.REST;
using System.Text.Json.Serialization;
using TelmeNia.API.REST.Interfaces;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PrintCostCalculator3d.SourceGeneration;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Version))]
[JsonSerializable(typeof(Utilities.SecretAppSetting))]
[JsonSerializable(typeof(RestApiClient))]
[JsonSerializable(typeof(TelmeNia.API.Print3dServer.Core.Print3dServerClient))]
[JsonSerializable(typeof(TelmeNia.API.Repetier.RepetierClient))]
[JsonSerializable(typeof(TelmeNia.API.Moonraker.MoonrakerClient))]
[JsonSerializable(typeof(TelmeNia.API.OctoPrint.OctoPrintClient))]
[JsonSerializable(typeof(List<IPrint3dServerClient>))]
public partial class AppSourceGenerationContext : JsonSerializerContext
{
}
