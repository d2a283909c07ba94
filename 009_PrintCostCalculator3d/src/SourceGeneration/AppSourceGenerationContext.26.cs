/*
 * Supplies part of a System.Text.Json source-generated context: contract metadata for the
 * `IGcodeGroup` and `IGcodeImage` interfaces, plus fast-path writers for `IGcode` and
 * `IGcodeGroup`. The public type-info properties fetch metadata lazily through `Options` and cache
 * it in backing fields. The `Create_` methods build that metadata, using a runtime custom
 * converter when the options have one and otherwise property metadata plus a serialize handler.
 * The handlers share the `PropName_*` name constants and nested type infos such as
 * `NullableDouble` with the rest of the class, and the `IGcode` writer hands its `Meta` value to
 * `IGcodeMetaSerializeHandler`.
 */
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.REST;
using TelmeNia.API.Repetier;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace PrintCostCalculator3d.SourceGeneration
{
    [JsonSourceGenerationOptions(WriteIndented = true)]
    [JsonSerializable(typeof(Version))]
    [JsonSerializable(typeof(SecretAppSetting))]
    [JsonSerializable(typeof(RestApiClient))]
    [JsonSerializable(typeof(Print3dServerClient))]
    [JsonSerializable(typeof(RepetierClient))]
    [JsonSerializable(typeof(MoonrakerClient))]
    [JsonSerializable(typeof(OctoPrintClient))]
    [JsonSerializable(typeof(List<IPrint3dServerClient>))]
    public partial class AppSourceGenerationContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<IGcodeGroup> IGcodeGroup
        {
            // The `??=` caches the first lookup in `_IGcodeGroup`, so later reads skip
            // `Options.GetTypeInfo`. The cast assumes the options hand back a `JsonTypeInfo` built
            // for exactly `IGcodeGroup`.
            get => _IGcodeGroup ??= (JsonTypeInfo<IGcodeGroup>)Options.GetTypeInfo(typeof(IGcodeGroup));
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<IGcodeImage> IGcodeImage
        {
            // Cached the same way in `_IGcodeImage`. Only the first read resolves through the
            // options.
            get => _IGcodeImage ??= (JsonTypeInfo<IGcodeImage>)Options.GetTypeInfo(typeof(IGcodeImage));
        }

        /// <summary>
        /// Writes one `IGcode` as a JSON object with a fixed property order and no per-property
        /// converter lookup. Nested nullable, enum and date values go through their own type infos,
        /// and `Meta` goes through its own handler.
        /// </summary>
        private void IGcodeSerializeHandler(Utf8JsonWriter writer, IGcode? value)
        {
            if (value is null)
            {
                // A null `IGcode` becomes the JSON literal null. The early return keeps a
                // start-object token from being written for it.
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // `Identifier` goes out directly as a JSON number, without a nested type info.
            writer.WriteNumber(PropName_Identifier, value.Identifier);
            // For these `WriteString` calls, `Utf8JsonWriter` writes a JSON null when the string
            // value is null, so missing names stay valid JSON.
            writer.WriteString(PropName_FileName, value.FileName);
            writer.WriteString(PropName_FilePath, value.FilePath);
            writer.WriteString(PropName_PrinterName, value.PrinterName);

            writer.WritePropertyName(PropName_ImageType);
            // The enum is serialized through the `GcodeImageType` type info, so whatever contract
            // that metadata defines for the enum decides its JSON form.
            JsonSerializer.Serialize(writer, value.ImageType, GcodeImageType);

            writer.WritePropertyName(PropName_TimeBaseTarget);
            // `TimeBaseTarget` is serialized through its own type info, the same way as
            // `ImageType`.
            JsonSerializer.Serialize(writer, value.TimeBaseTarget, GcodeTimeBaseTarget);

            writer.WritePropertyName(PropName_Modified);
            // `NullableDouble` writes JSON null when `Modified` has no value and a plain number
            // otherwise.
            JsonSerializer.Serialize(writer, value.Modified, NullableDouble);

            // `Volume` and `Filament` are written as raw numbers, so their JSON form ignores any
            // number-handling setting on the options.
            writer.WriteNumber(PropName_Volume, value.Volume);
            writer.WriteNumber(PropName_Filament, value.Filament);

            writer.WritePropertyName(PropName_Created);
            JsonSerializer.Serialize(writer, value.Created, NullableDouble);

            writer.WritePropertyName(PropName_CreatedGeneralized);
            // `NullableDateTime` yields null, or the converter's date-time string when a value is
            // present.
            JsonSerializer.Serialize(writer, value.CreatedGeneralized, NullableDateTime);

            writer.WriteNumber(PropName_PrintTime, value.PrintTime);

            writer.WritePropertyName(PropName_PrintTimeGeneralized);
            // The generalized print time goes through `NullableTimeSpan`. The raw `PrintTime`
            // number just above is written as well, so both forms appear in the output.
            JsonSerializer.Serialize(writer, value.PrintTimeGeneralized, NullableTimeSpan);

            writer.WriteNumber(PropName_Size, value.Size);
            writer.WriteString(PropName_Permissions, value.Permissions);
            writer.WriteString(PropName_Group, value.Group);
            // Byte arrays are written as base64 text. For example, bytes 1, 2, 3 become "AQID".
            writer.WriteBase64String(PropName_Thumbnail, value.Thumbnail);
            writer.WriteBase64String(PropName_Image, value.Image);

            writer.WritePropertyName(PropName_Meta);
            // The property name is already written, so `IGcodeMetaSerializeHandler` must emit
            // exactly one complete value (null or an object) to keep the writer's state valid.
            IGcodeMetaSerializeHandler(writer, value.Meta);

            // IPrint3dBase
            writer.WriteString(PropName_Id, value.Id);

            // Closes the object opened above. Every non-null path must reach this call, or the
            // writer is left with an unterminated object.
            writer.WriteEndObject();
        }

        /// <summary>
        /// If the options resolve `IGcodeGroup` to a runtime custom converter, that converter's
        /// metadata is used as is. Otherwise object metadata is built here with no creator
        /// delegates, because an interface has no constructor to call.
        /// </summary>
        private JsonTypeInfo<IGcodeGroup> Create_IGcodeGroup(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<IGcodeGroup>(options, out JsonTypeInfo<IGcodeGroup> jsonTypeInfo))
            {
                // `PropertyMetadataInitializer` is a deferred callback, so the nine property infos
                // are only built when the serializer asks for them. `SerializeHandler` is the
                // direct writer used on the fast path.
                JsonObjectInfoValues<IGcodeGroup> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => IGcodeGroupPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = null,
                    SerializeHandler = IGcodeGroupSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<IGcodeGroup>(options, objectInfo);
                // A null `NumberHandling` leaves the number-handling setting from the options in
                // force for this type.
                jsonTypeInfo.NumberHandling = null;
            }

            // Runs on both branches, so whichever metadata is returned reports this context as the
            // resolver it came from.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds the property list in a fixed order, index 0 to 8, matching the declared array
        /// length of 9. Adding a property means growing the array and adding another index.
        /// </summary>
        private static JsonPropertyInfo[] IGcodeGroupPropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[9];

            // Each entry gets static getter and setter lambdas that cast the boxed object to
            // `IGcodeGroup`, so no reflection is used to read or write values. The
            // `AttributeProviderFactory` reflects the property only if its attributes are
            // requested.
            var info0 = new JsonPropertyInfoValues<Guid>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(IGcodeGroup),
                Converter = null,
                Getter = static obj => ((IGcodeGroup)obj).Id,
                Setter = static (obj, value) => ((IGcodeGroup)obj).Id = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(IGcodeGroup).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(Guid), [], null),
            };

            // `CreatePropertyInfo` binds the values to the options, so the converter for `Guid` is
            // resolved from those same options.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<Guid>(options, info0);

            var info1 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(IGcodeGroup),
                Converter = null,
                Getter = static obj => ((IGcodeGroup)obj).Name,
                Setter = static (obj, value) => ((IGcodeGroup)obj).Name = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Name",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(IGcodeGroup).GetProperty("Name", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), [], null),
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo<string?>(options, info1);
            // Marking get and set as non-nullable makes the serializer reject null for this
            // property when nullable annotations are enforced by the options. Without that option
            // the flags have no effect.
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(IGcodeGroup),
                Converter = null,
                Getter = static obj => ((IGcodeGroup)obj).DirectoryName,
                Setter = static (obj, value) => ((IGcodeGroup)obj).DirectoryName = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DirectoryName",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(IGcodeGroup).GetProperty("DirectoryName", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), [], null),
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);
            // Same non-nullable marking as for `Name`.
            properties[2].IsGetNullable = false;
            properties[2].IsSetNullable = false;

            var info3 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(IGcodeGroup),
                Converter = null,
                Getter = static obj => ((IGcodeGroup)obj).Path,
                Setter = static (obj, value) => ((IGcodeGroup)obj).Path = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Path",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(IGcodeGroup).GetProperty("Path", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), [], null),
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);
            // Same non-nullable marking for `Path`.
            properties[3].IsGetNullable = false;
            properties[3].IsSetNullable = false;

            var info4 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(IGcodeGroup),
                Converter = null,
                Getter = static obj => ((IGcodeGroup)obj).Root,
                Setter = static (obj, value) => ((IGcodeGroup)obj).Root = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Root",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(IGcodeGroup).GetProperty("Root", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), [], null),
            };

            properties[4] = JsonMetadataServices.CreatePropertyInfo<string>(options, info4);
            // Same non-nullable marking for `Root`.
            properties[4].IsGetNullable = false;
            properties[4].IsSetNullable = false;

            var info5 = new JsonPropertyInfoValues<double?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(IGcodeGroup),
                Converter = null,
                Getter = static obj => ((IGcodeGroup)obj).Modified,
                Setter = static (obj, value) => ((IGcodeGroup)obj).Modified = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Modified",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(IGcodeGroup).GetProperty("Modified", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(double?), [], null),
            };

            // No nullability flags are set for `double?`, because absence is carried by
            // `Nullable<T>` itself.
            properties[5] = JsonMetadataServices.CreatePropertyInfo<double?>(options, info5);

            var info6 = new JsonPropertyInfoValues<DateTime?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(IGcodeGroup),
                Converter = null,
                Getter = static obj => ((IGcodeGroup)obj).ModifiedGeneralized,
                Setter = static (obj, value) => ((IGcodeGroup)obj).ModifiedGeneralized = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ModifiedGeneralized",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(IGcodeGroup).GetProperty("ModifiedGeneralized", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(DateTime?), [], null),
            };

            // `DateTime?` likewise gets no nullability flags.
            properties[6] = JsonMetadataServices.CreatePropertyInfo<DateTime?>(options, info6);

            var info7 = new JsonPropertyInfoValues<long>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(IGcodeGroup),
                Converter = null,
                Getter = static obj => ((IGcodeGroup)obj).Size,
                Setter = static (obj, value) => ((IGcodeGroup)obj).Size = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Size",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(IGcodeGroup).GetProperty("Size", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(long), [], null),
            };

            // `Size` is a `long`, a value type that can never be null, so no flags are needed.
            properties[7] = JsonMetadataServices.CreatePropertyInfo<long>(options, info7);

            var info8 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(IGcodeGroup),
                Converter = null,
                Getter = static obj => ((IGcodeGroup)obj).Permissions,
                Setter = static (obj, value) => ((IGcodeGroup)obj).Permissions = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Permissions",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(IGcodeGroup).GetProperty("Permissions", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), [], null),
            };

            properties[8] = JsonMetadataServices.CreatePropertyInfo<string?>(options, info8);
            // `Permissions` is declared `string?` but is still marked non-nullable, like `Name`.
            properties[8].IsGetNullable = false;
            properties[8].IsSetNullable = false;

            return properties;
        }

        /// <summary>
        /// Writes an `IGcodeGroup` in the same property order as `IGcodeGroupPropInit` builds its
        /// metadata. The output has the shape {"Id": ..., "Name": ..., ..., "Permissions": ...}.
        /// </summary>
        private void IGcodeGroupSerializeHandler(Utf8JsonWriter writer, IGcodeGroup? value)
        {
            if (value is null)
            {
                // A null group becomes the JSON literal null, and no object tokens are written for
                // it.
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // A `Guid` written through `WriteString` comes out in its standard hyphenated text
            // form.
            writer.WriteString(PropName_Id, value.Id);

            writer.WriteString(PropName_Name, value.Name);
            writer.WriteString(PropName_DirectoryName, value.DirectoryName);
            writer.WriteString(PropName_Path, value.Path);
            writer.WriteString(PropName_Root, value.Root);

            writer.WritePropertyName(PropName_Modified);
            // `Modified` and `ModifiedGeneralized` go through the nullable type infos, so an
            // absent value is written as null rather than being skipped.
            JsonSerializer.Serialize(writer, value.Modified, NullableDouble);

            writer.WritePropertyName(PropName_ModifiedGeneralized);
            JsonSerializer.Serialize(writer, value.ModifiedGeneralized, NullableDateTime);

            // `Size` is written as a raw number, outside any number-handling setting.
            writer.WriteNumber(PropName_Size, value.Size);
            writer.WriteString(PropName_Permissions, value.Permissions);

            // Closes the object opened for the non-null case. Each branch leaves the writer
            // balanced.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Follows the same pattern as `Create_IGcodeGroup`: it defers to a runtime custom
        /// converter when one exists, otherwise it builds creator-less object metadata. That
        /// metadata is backed by `IGcodeImagePropInit` and `IGcodeImageSerializeHandler`.
        /// </summary>
        private JsonTypeInfo<IGcodeImage> Create_IGcodeImage(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<IGcodeImage>(options, out JsonTypeInfo<IGcodeImage> jsonTypeInfo))
            {
                JsonObjectInfoValues<IGcodeImage> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => IGcodeImagePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = null,
                    SerializeHandler = IGcodeImageSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<IGcodeImage>(options, objectInfo);
                // A null `NumberHandling` means the image metadata follows the options' number
                // handling.
                jsonTypeInfo.NumberHandling = null;
            }

            // Tags the result with this context on both branches before returning it to the
            // caching property getter.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
