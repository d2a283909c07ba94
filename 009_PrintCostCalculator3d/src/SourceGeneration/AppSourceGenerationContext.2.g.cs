namespace PrintCostCalculator3d.SourceGeneration
{
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Version))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::PrintCostCalculator3d.Utilities.SecretAppSetting))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::TelmeNia.API.REST.RestApiClient))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::TelmeNia.API.Print3dServer.Core.Print3dServerClient))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::TelmeNia.API.Repetier.RepetierClient))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::TelmeNia.API.Moonraker.MoonrakerClient))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::TelmeNia.API.OctoPrint.OctoPrintClient))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient>))]
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptions(WriteIndented = true)]
    public partial class AppSourceGenerationContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
