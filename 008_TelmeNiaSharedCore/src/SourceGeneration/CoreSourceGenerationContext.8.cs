#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
using System.Text.Json.Serialization;
using TelmeNia.Shared.Core.Events;
using TelmeNia.Shared.Core.Localization;

namespace TelmeNia.Shared.Core.SourceGeneration
{
    [JsonSourceGenerationOptions(WriteIndented = true)]
    [JsonSerializable(typeof(LanguageChangedEventArgs))]
    [JsonSerializable(typeof(LocalizationInfo))]
    public partial class CoreSourceGenerationContext : JsonSerializerContext
    {
    }
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
