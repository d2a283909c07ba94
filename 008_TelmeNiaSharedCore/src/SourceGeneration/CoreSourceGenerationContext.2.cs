namespace TelmeNia.Shared.Core.SourceGeneration
{
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::TelmeNia.Shared.Core.Events.LanguageChangedEventArgs))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::TelmeNia.Shared.Core.Localization.LocalizationInfo))]
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(WriteIndented = true)]
    public partial class CoreSourceGenerationContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
    }
}
