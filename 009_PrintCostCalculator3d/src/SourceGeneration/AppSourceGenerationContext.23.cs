using System.Text.Json.Serialization;

namespace PrintCostCalculator3d.SourceGeneration
{
    /// <summary>
    /// Aot-compatible, source generated json serialize and deserialize library
    /// </summary>
    [ JsonSerializable(typeof(Version)) ]
    [ JsonSerializable(typeof(Utilities.SecretAppSetting)) ]
    [ JsonSerializable(typeof(TelmeNia.API.REST.RestApiClient)) ]
    [ JsonSerializable(typeof(TelmeNia.API.Print3dServer.Core.Print3dServerClient)) ]
    [ JsonSerializable(typeof(TelmeNia.API.Repetier.RepetierClient)) ]
    [ JsonSerializable(typeof(TelmeNia.API.Moonraker.MoonrakerClient)) ]
    [ JsonSerializable(typeof(TelmeNia.API.OctoPrint.OctoPrintClient)) ]
    [ JsonSerializable(typeof(List<TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient>)) ] 
    [ JsonSourceGenerationOptions(WriteIndented = true)]
    public partial class AppSourceGenerationContext : JsonSerializerContext { }
}
