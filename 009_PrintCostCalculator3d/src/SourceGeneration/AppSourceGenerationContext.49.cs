using TelmeNia.API.Moonraker;
using TelmeNia.API.Moonraker.Event;
using TelmeNia.API.Moonraker.Enum;
using TelmeNia.API.Moonraker.Interfaces;
using TelmeNia.API.Moonraker.Model;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.OctoPrint.Event;
using TelmeNia.API.OctoPrint.Enum;
using TelmeNia.API.OctoPrint.Interfaces;
using TelmeNia.API.OctoPrint.Model;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Enum;
using TelmeNia.API.Print3dServer.Core.Enum.Filament;
using TelmeNia.API.Print3dServer.Core.Event;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Print3dServer.Core.Model;
using TelmeNia.API.Repetier;
using TelmeNia.API.Repetier.Event;
using TelmeNia.API.Repetier.Enum;
using TelmeNia.API.Repetier.Interfaces;
using TelmeNia.API.Repetier.Model;
using TelmeNia.API.REST;
using TelmeNia.API.REST.Event;
using TelmeNia.API.REST.Interfaces;
using PrintCostCalculator3d.Utilities;

using System;
using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.SourceGeneration
{
	[JsonSourceGenerationOptions(WriteIndented = true)]
	[JsonSerializable(typeof(Version))]

	// Apps
	[JsonSerializable(typeof(SecretAppSetting))]

	// Api clients
	[JsonSerializable(typeof(RestApiClient))]
	[JsonSerializable(typeof(Print3dServerClient))]
	[JsonSerializable(typeof(RepetierClient))]
	[JsonSerializable(typeof(MoonrakerClient))]
	[JsonSerializable(typeof(OctoPrintClient))]
	[JsonSerializable(typeof(System.Collections.Generic.List<IPrint3dServerClient>))]

	public partial class AppSourceGenerationContext : JsonSerializerContext
	{
	}
}
