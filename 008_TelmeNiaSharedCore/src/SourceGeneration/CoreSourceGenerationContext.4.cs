using System.Text.Json.Serialization;

namespace TelmeNia.Shared.Core.SourceGeneration;

[JsonSerializable(typeof(Events.LanguageChangedEventArgs))]
[JsonSerializable(typeof(Localization.LocalizationInfo))]
[JsonSourceGenerationOptions(WriteIndented = true)]
public partial class CoreSourceGenerationContext : JsonSerializerContext {
}
