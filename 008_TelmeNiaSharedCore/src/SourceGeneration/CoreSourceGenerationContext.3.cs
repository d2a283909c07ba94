using TelmeNia.Shared.Core.Events;
using TelmeNia.Shared.Core.Localization;
using System.Collections.Concurrent;
using System.Text.Json.Serialization;

namespace TelmeNia.Shared.Core.SourceGeneration
{
    [JsonSourceGenerationOptions(WriteIndented = true)]
    [JsonSerializable(typeof(LanguageChangedEventArgs))]
    [JsonSerializable(typeof(LocalizationInfo))]
    public partial class CoreSourceGenerationContext : JsonSerializerContext
    {
    }
}
