/*
 * Declares a System.Text.Json source-generation context, whose partial class the generator fills
 * with compile-time serialization metadata for each listed type, so callers can pass it to
 * JsonSerializer instead of relying on reflection.
 */
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Repetier;
using TelmeNia.API.REST;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.SourceGeneration;

// WriteIndented gives multi-line output for everything serialized through this context; any new
// type needs its own JsonSerializable line.
[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Version))]
#region Utilities
[JsonSerializable(typeof(SecretAppSetting))]
#endregion

#region Api
[JsonSerializable(typeof(RestApiClient))]
[JsonSerializable(typeof(Print3dServerClient))]
[JsonSerializable(typeof(RepetierClient))]
[JsonSerializable(typeof(MoonrakerClient))]
[JsonSerializable(typeof(OctoPrintClient))]
[JsonSerializable(typeof(List<IPrint3dServerClient>))]
#endregion

public partial class AppSourceGenerationContext : JsonSerializerContext
{
}
