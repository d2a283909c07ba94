using System.Text.Json.Serialization;

namespace TelmeNia.Shared.Core.SourceGeneration;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Localization.LocalizationInfo))]
[JsonSerializable(typeof(Events.LanguageChangedEventArgs))]
public partial class CoreSourceGenerationContext : JsonSerializerContext
{
}
