namespace TelmeNia.Shared.Core.SourceGeneration;

using System.Text.Json.Serialization;
using TelmeNia.Shared.Core.Events;
using TelmeNia.Shared.Core.Localization;

/// <summary>
/// Provides a <see cref="JsonSerializerContext"/> instance that is configured with the following <see cref="JsonSourceGenerationOptionsAttribute"/>:
/// <code>
/// [JsonSourceGenerationOptions(WriteIndented = true)]
/// [JsonSerializable(typeof(LanguageChangedEventArgs))]
/// [JsonSerializable(typeof(LocalizationInfo))]
/// public partial class CoreSourceGenerationContext : JsonSerializerContext
/// </code>
/// </summary>
[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(LanguageChangedEventArgs))]
[JsonSerializable(typeof(LocalizationInfo))]
public partial class CoreSourceGenerationContext : JsonSerializerContext
{
}
