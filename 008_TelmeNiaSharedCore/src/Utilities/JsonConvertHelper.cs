using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace TelmeNia.Shared.Core.Utilities
{
    /// <summary>
    /// JSON (System.Text.Json) for settings values: through a source-generated context when one
    /// is given and knows the type, else through reflection (reading: Newtonsoft). Failures give the default value instead of an exception.
    /// </summary>
    public static class JsonConvertHelper
    {
        public static string? ToSettingsString<T>(this T obj, string? defaultValue = null, JsonSerializerOptions? options = null, JsonSerializerContext? jsonContext = null)
        {
            try
            {
                if (obj is null) return defaultValue;
                return jsonContext?.GetTypeInfo(obj.GetType()) is JsonTypeInfo info
                    ? JsonSerializer.Serialize(obj, info)
                    : JsonSerializer.Serialize(obj, obj.GetType(), options);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static T? ToObject<T>(this string? json, T? defaultValue = default, JsonSerializerOptions? options = null, JsonSerializerContext? jsonContext = null)
            => ToObject(json, defaultValue, (IJsonTypeInfoResolver?)jsonContext, options);

        public static T? ToObject<T>(this string? json, T? defaultValue, IJsonTypeInfoResolver resolver)
            => ToObject(json, defaultValue, resolver, null);

        static T? ToObject<T>(string? json, T? defaultValue, IJsonTypeInfoResolver? resolver, JsonSerializerOptions? options)
        {
            if (string.IsNullOrWhiteSpace(json)) return defaultValue;
            try
            {
                JsonTypeInfo? info = resolver switch
                {
                    JsonSerializerContext context => context.GetTypeInfo(typeof(T)),
                    not null => new JsonSerializerOptions(options ?? JsonSerializerOptions.Default) { TypeInfoResolver = resolver }.GetTypeInfo(typeof(T)),
                    _ => null,
                };
                // A context that doesn't know T falls back to reflection: Newtonsoft without options, which reads
                // System.Type (the settings' Tuple<object, Type>) and matches names case-insensitively.
                T? value = info is not null ? (T?)JsonSerializer.Deserialize(json, info)
                    : options is null ? Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json) : JsonSerializer.Deserialize<T>(json, options);
                return value ?? defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
