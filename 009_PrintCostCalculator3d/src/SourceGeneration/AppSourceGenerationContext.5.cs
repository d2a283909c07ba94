/*
 * Supplies System.Text.Json with ahead-of-time contract metadata for three OctoPrint printer-state
 * models, so they can be read and written without reflection-based discovery. Each Create_ factory
 * builds a type's object metadata, links it to its property initializer and to a serialize
 * handler, and marks this context as the originating resolver. The property initializers list each
 * member with typed getters and setters, and the serialize handlers write those members straight
 * to a Utf8JsonWriter. Nested members are handed to other handlers of this same partial context,
 * so the printer state's handler calls the Sd handler, and the history's handler reuses one
 * temperature-info handler three times.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using TelmeNia.API.OctoPrint.Models;

namespace PrintCostCalculator3d.SourceGeneration
{
    public partial class AppSourceGenerationContext : JsonSerializerContext
    {
        #region Factory methods
        /// <summary>
        /// Builds the contract for the top-level printer state object, whose three members are
        /// temperature, SD card and state.
        /// </summary>
        private JsonTypeInfo<OctoPrintPrinterState> Create_OctoPrintPrinterState(JsonSerializerOptions options)
        {
            // If the options hold a converter for this type that was added at runtime, the library
            // supplies metadata that wraps that converter, and the whole object description below
            // is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<OctoPrintPrinterState>(options, out JsonTypeInfo<OctoPrintPrinterState>? jsonTypeInfo))
            {
                // Describes the object for the library: it is built through the parameterless
                // constructor and then filled member by member, because no parameterized creator
                // or constructor-parameter metadata is given.
                JsonObjectInfoValues<OctoPrintPrinterState> objectInfo = new JsonObjectInfoValues<OctoPrintPrinterState>
                {
                    ObjectCreator = static () => new global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => OctoPrintPrinterStatePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = OctoPrintPrinterStateSerializeHandler
                };

                // Combines the description with the options; the property initializer is stored
                // here and only runs when the library first needs the member list.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<OctoPrintPrinterState>(options, objectInfo);
                // A null NumberHandling leaves number reading and writing to whatever the options
                // specify.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both branches, so even the converter-backed metadata records this context as
            // its source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Same pattern as the printer-state factory, for the temperature history entry with
        /// members Bed, Time, Tool0 and Tool1.
        /// </summary>
        private JsonTypeInfo<OctoPrintPrinterStateHistory> Create_OctoPrintPrinterStateHistory(JsonSerializerOptions options)
        {
            // A runtime converter registered for the history type takes precedence here, just as
            // for the other models.
            if (!TryGetTypeInfoForRuntimeCustomConverter<OctoPrintPrinterStateHistory>(options, out JsonTypeInfo<OctoPrintPrinterStateHistory>? jsonTypeInfo))
            {
                JsonObjectInfoValues<OctoPrintPrinterStateHistory> objectInfo = new JsonObjectInfoValues<OctoPrintPrinterStateHistory>
                {
                    ObjectCreator = static () => new global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => OctoPrintPrinterStateHistoryPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = OctoPrintPrinterStateHistorySerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<OctoPrintPrinterStateHistory>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Same pattern again, for the SD card model; its serialize handler is also the one the
        /// printer-state handler calls for its Sd member.
        /// </summary>
        private JsonTypeInfo<OctoPrintPrinterStateSd> Create_OctoPrintPrinterStateSd(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<OctoPrintPrinterStateSd>(options, out JsonTypeInfo<OctoPrintPrinterStateSd>? jsonTypeInfo))
            {
                JsonObjectInfoValues<OctoPrintPrinterStateSd> objectInfo = new JsonObjectInfoValues<OctoPrintPrinterStateSd>
                {
                    ObjectCreator = static () => new global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateSd(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => OctoPrintPrinterStateSdPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateSd).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = OctoPrintPrinterStateSdSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<OctoPrintPrinterStateSd>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        #endregion
        #region Serialization properties
        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory> OctoPrintPrinterStateHistory
        {
            // The first read resolves the metadata through Options.GetTypeInfo and caches it in
            // the backing field, and later reads return the cached instance. The cast holds
            // because the lookup is for this exact model type.
            get => _OctoPrintPrinterStateHistory ??= (JsonTypeInfo<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory>)Options.GetTypeInfo(typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory));
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateSd> OctoPrintPrinterStateSd
        {
            // Lazily resolved and cached in the same way as the history metadata above.
            get => _OctoPrintPrinterStateSd ??= (JsonTypeInfo<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateSd>)Options.GetTypeInfo(typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateSd));
        }
        #endregion
        #region Runtime members
        /// <summary>
        /// Returns the member metadata for the printer state, with one entry per serialized
        /// property.
        /// </summary>
        private static JsonPropertyInfo[] OctoPrintPrinterStatePropInit(JsonSerializerOptions options)
        {
            // The array length must match the number of entries filled below: three here, at
            // indices 0, 1 and 2. A smaller size would throw at index 2, and a larger one would
            // leave null slots.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[3];
            // Marks the member as a public, non-virtual property. With Converter null, the
            // converter for its type comes from the options or from this context.
            var info0 = new JsonPropertyInfoValues<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperature>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState)obj).Temperature,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState)obj).Temperature = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Temperature",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState).GetProperty("Temperature", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperature), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Each entry is bound to the same options instance that the object metadata was built
            // with.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperature>(options, info0);
            var info1 = new JsonPropertyInfoValues<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateSd>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState)obj).Sd,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState)obj).Sd = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Sd",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState).GetProperty("Sd", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateSd), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // The Sd entry reuses the SD card model's own metadata when the library serializes
            // through this member list.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateSd>(options, info1);
            var info2 = new JsonPropertyInfoValues<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateState>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState)obj).State,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState)obj).State = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "State",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState).GetProperty("State", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateState), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // State fills the last slot, so the array order matches the order the serialize
            // handler writes.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateState>(options, info2);
            return properties;
        }
        /// <summary>
        /// Writes a printer state directly to the writer without going through the member list. The
        /// library picks this handler or the member metadata depending on the options in use.
        /// </summary>
        private void OctoPrintPrinterStateSerializeHandler(Utf8JsonWriter writer, global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterState value)
        {
            // A null model is written as a JSON null literal instead of an empty object.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }
            // Every member is written unconditionally and in a fixed order: Temperature, Sd, then
            // State. Each name comes from a PropName_ field shared across this context, and each
            // value is passed to the handler for its type.
            writer.WriteStartObject();
            writer.WritePropertyName(PropName_Temperature);
            OctoPrintPrinterStateTemperatureSerializeHandler(writer, value.Temperature);
            writer.WritePropertyName(PropName_Sd);
            // The Sd handler is the one declared in this context's factory above. That is why the
            // Sd factory and this handler must stay in step.
            OctoPrintPrinterStateSdSerializeHandler(writer, value.Sd);
            writer.WritePropertyName(PropName_State);
            OctoPrintPrinterStateStateSerializeHandler(writer, value.State);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Returns the member metadata for a temperature history entry, with four entries at
        /// indices 0 to 3 in the order Bed, Time, Tool0, Tool1.
        /// </summary>
        private static JsonPropertyInfo[] OctoPrintPrinterStateHistoryPropInit(JsonSerializerOptions options)
        {
            // The size 4 must equal the number of entries created below, just as the printer-state
            // list uses 3.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[4];
            var info0 = new JsonPropertyInfoValues<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperatureInfo>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory)obj).Bed,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory)obj).Bed = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Bed",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory).GetProperty("Bed", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperatureInfo), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperatureInfo>(options, info0);
            // Time is a nullable 64-bit integer, so a JSON null reads back as a missing value
            // instead of failing.
            var info1 = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory)obj).Time,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory)obj).Time = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Time",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory).GetProperty("Time", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(long?), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // The long? entry uses the options' handling for nullable integers, because no
            // converter is given here.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<long?>(options, info1);
            // Tool0 and Tool1 share the temperature-info type with Bed, so all three entries go
            // through the same metadata type.
            var info2 = new JsonPropertyInfoValues<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperatureInfo>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory)obj).Tool0,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory)obj).Tool0 = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Tool0",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory).GetProperty("Tool0", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperatureInfo), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperatureInfo>(options, info2);
            var info3 = new JsonPropertyInfoValues<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperatureInfo>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory)obj).Tool1,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory)obj).Tool1 = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Tool1",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory).GetProperty("Tool1", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperatureInfo), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // The last entry fills index 3, which completes the array sized at 4.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateTemperatureInfo>(options, info3);
            return properties;
        }
        /// <summary>
        /// Writes a history entry directly, in the order Bed, Time, Tool0, Tool1. All three
        /// temperature members go through one shared temperature-info handler.
        /// </summary>
        private void OctoPrintPrinterStateHistorySerializeHandler(Utf8JsonWriter writer, global::TelmeNia.API.OctoPrint.Models.OctoPrintPrinterStateHistory value)
        {
            // A null history entry is written as a JSON null, matching the printer-state handler.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }
            // All four members are written even when some are null, because this handler has no
            // ignore checks.
            writer.WriteStartObject();
            writer.WritePropertyName(PropName_Bed);
            OctoPrintPrinterStateTemperatureInfoSerializeHandler(writer, value.Bed);
            writer.WritePropertyName(PropName_Time);
            // Time has no dedicated handler and is written through the serializer using the
            // context's nullable-long metadata. For example, Time = 1234 produces the number 1234
            // after its name, and a null Time produces null.
            JsonSerializer.Serialize(writer, value.Time, NullableInt64);
            writer.WritePropertyName(PropName_Tool0);
            OctoPrintPrinterStateTemperatureInfoSerializeHandler(writer, value.Tool0);
            writer.WritePropertyName(PropName_Tool1);
            OctoPrintPrinterStateTemperatureInfoSerializeHandler(writer, value.Tool1);
            // Closes the object opened above; the start and end calls must stay paired, or the
            // writer would reject the next value.
            writer.WriteEndObject();
        }
        #endregion
    }
}
