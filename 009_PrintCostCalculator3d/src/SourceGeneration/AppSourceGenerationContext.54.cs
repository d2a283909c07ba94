/*
 * Declares a System.Text.Json source-generation context. At compile time the generator fills in
 * this partial class with serialization metadata for the listed types, and JSON written through
 * the context is indented.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Repetier;
using TelmeNia.API.REST;
using PrintCostCalculator3d.Utilities;

namespace PrintCostCalculator3d.SourceGeneration;

// Each attribute names a root type for generated metadata. The list of the interface is its own
// root, separate from the concrete client entries.
[JsonSerializable(typeof(Version))]
[JsonSerializable(typeof(SecretAppSetting))]
#region TelmeNia.API
[JsonSerializable(typeof(RestApiClient))]
#region Print3dServer
[JsonSerializable(typeof(Print3dServerClient))]
#endregion
#region Repetier
[JsonSerializable(typeof(RepetierClient))]
#endregion
#region Moonraker
[JsonSerializable(typeof(MoonrakerClient))]
#endregion
#region OctoPrint
[JsonSerializable(typeof(OctoPrintClient))]
#endregion
#region Lists
[JsonSerializable(typeof(List<IPrint3dServerClient>))]
#endregion
#endregion
[JsonSourceGenerationOptions(WriteIndented = true)]
public partial class AppSourceGenerationContext : JsonSerializerContext
{
}
