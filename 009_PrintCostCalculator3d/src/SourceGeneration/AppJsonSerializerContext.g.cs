#nullable enable
#pragma warning disable CS0162 // Unreachable code
#pragma warning disable CS0219 // Variable assigned but never used
#pragma warning disable CS8604 // Possible null reference argument for parameter
#pragma warning disable CS8625 // Cannot convert null literal to non-nullable reference type
namespace PrintCostCalculator3d.SourceGeneration
{
    using System;
    using System.Collections.Immutable;
    using System.Runtime.CompilerServices;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;
    public partial class AppSourceGenerationContext : JsonSerializerContext, IJsonTypeInfoResolver
    {

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for  global::TelmeNia.API.Print3dServer.Core.Enums.GcodeImageType
        /// </summary>
        public JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeImageType> GcodeImageType
        {
            get => _GcodeImageType ??= (JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeImageType>)Options.GetTypeInfo(typeof(global::TelmeNia.API.Print3dServer.Core.Enums.GcodeImageType));
        }

        private JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeImageType> Create_GcodeImageType(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeImageType>(options, out JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeImageType>? jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeImageType>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeImageType>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for  global::TelmeNia.API.Print3dServer.Core.Enums.GcodeTimeBaseTarget
        /// </summary>
        public JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeTimeBaseTarget> GcodeTimeBaseTarget
        {
            get => _GcodeTimeBaseTarget ??= (JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeTimeBaseTarget>)Options.GetTypeInfo(typeof(global::TelmeNia.API.Print3dServer.Core.Enums.GcodeTimeBaseTarget));
        }

        private JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeTimeBaseTarget> Create_GcodeTimeBaseTarget(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeTimeBaseTarget>(options, out JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeTimeBaseTarget>? jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeTimeBaseTarget>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::TelmeNia.API.Print3dServer.Core.Enums.GcodeTimeBaseTarget>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for  global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState
        /// </summary>
        public JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState> Print3dJobState
        {
            get => _Print3dJobState ??= (JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>)Options.GetTypeInfo(typeof(global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState));
        }

        private JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState> Create_Print3dJobState(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>(options, out JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>? jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for  global::System.Nullable&lt;global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState&gt;
        /// </summary>
        public JsonTypeInfo<global::System.Nullable<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>> NullablePrint3dJobState
        {
            get => _NullablePrint3dJobState ??= (JsonTypeInfo<global::System.Nullable<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>>)Options.GetTypeInfo(typeof(global::System.Nullable<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>));
        }

        private JsonTypeInfo<global::System.Nullable<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>> Create_NullablePrint3dJobState(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Nullable<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>>(options, out JsonTypeInfo<global::System.Nullable<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>>? jsonTypeInfo))
            {
                JsonConverter<global::System.Nullable<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>> converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>(options)!;
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::System.Nullable<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dJobState>>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for  global::TelmeNia.API.Print3dServer.Core.Enums.Print3dServerTarget
        /// </summary>
        public JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dServerTarget> Print3dServerTarget
        {
            get => _Print3dServerTarget ??= (JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dServerTarget>)Options.GetTypeInfo(typeof(global::TelmeNia.API.Print3dServer.Core.Enums.Print3dServerTarget));
        }

        private JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dServerTarget> Create_Print3dServerTarget(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dServerTarget>(options, out JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dServerTarget>? jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dServerTarget>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::TelmeNia.API.Print3dServer.Core.Enums.Print3dServerTarget>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for  global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dHeaterType
        /// </summary>
        public JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dHeaterType> Printer3dHeaterType
        {
            get => _Printer3dHeaterType ??= (JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dHeaterType>)Options.GetTypeInfo(typeof(global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dHeaterType));
        }

        private JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dHeaterType> Create_Printer3dHeaterType(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dHeaterType>(options, out JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dHeaterType>? jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dHeaterType>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dHeaterType>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for  global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dSensorType
        /// </summary>
        public JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dSensorType> Printer3dSensorType
        {
            get => _Printer3dSensorType ??= (JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dSensorType>)Options.GetTypeInfo(typeof(global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dSensorType));
        }

        private JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dSensorType> Create_Printer3dSensorType(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dSensorType>(options, out JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dSensorType>? jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dSensorType>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dSensorType>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for  global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dToolHeadState
        /// </summary>
        public JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dToolHeadState> Printer3dToolHeadState
        {
            get => _Printer3dToolHeadState ??= (JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dToolHeadState>)Options.GetTypeInfo(typeof(global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dToolHeadState));
        }

        private JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dToolHeadState> Create_Printer3dToolHeadState(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dToolHeadState>(options, out JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dToolHeadState>? jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dToolHeadState>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::TelmeNia.API.Print3dServer.Core.Enums.Printer3dToolHeadState>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for  global::TelmeNia.API.Print3dServer.Core.Interfaces.IGcode
        /// </summary>
        public JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Interfaces.IGcode> IGcode
        {
            get => _IGcode ??= (JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Interfaces.IGcode>)Options.GetTypeInfo(typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IGcode));
        }

        private JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Interfaces.IGcode> Create_IGcode(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.Print3dServer.Core.Interfaces.IGcode>(options, out JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Interfaces.IGcode>? jsonTypeInfo))
            {
                JsonObjectInfoValues<global::TelmeNia.API.Print3dServer.Core.Interfaces.IGcode> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => IGcodePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = null,
                    SerializeHandler = IGcodeSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::TelmeNia.API.Print3dServer.Core.Interfaces.IGcode>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore CS0162
#pragma warning restore CS0219
#pragma warning restore CS8604
#pragma warning restore CS8625
