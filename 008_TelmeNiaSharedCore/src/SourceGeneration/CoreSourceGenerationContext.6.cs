using TelmeNia.Shared.Core.Localization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TelmeNia.Shared.Core.SourceGeneration
{
#if NET7_0_OR_GREATER || NETSTANDARD2_1
    [JsonSourceGenerationOptions(WriteIndented = true)]
    [JsonSerializable(typeof(Events.LanguageChangedEventArgs))]

    [JsonSerializable(typeof(LocalizationInfo))]
    public partial class CoreSourceGenerationContext : JsonSerializerContext
    {
    }
#endif
}
