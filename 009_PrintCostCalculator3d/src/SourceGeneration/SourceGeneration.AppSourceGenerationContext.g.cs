namespace PrintCostCalculator3d.SourceGeneration
{
    using System;
    using System.Reflection;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;
    using TelmeNia.API.Moonraker;
    using TelmeNia.API.OctoPrint;
    using TelmeNia.API.Print3dServer.Core;
    using TelmeNia.API.Print3dServer.Core.Interfaces;
    using TelmeNia.API.REST;
    using TelmeNia.API.Repetier;
    using PrintCostCalculator3d.Utilities;
    
    /// <summary>
    /// Source-generated JSON serialization context
    /// </summary>
    public partial class AppSourceGenerationContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private static JsonPropertyInfo[] IWebCamConfigPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[9];
            properties[0] = JsonMetadataServices.CreatePropertyInfo<global::System.Guid>(options, new JsonPropertyInfoValues<global::System.Guid>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).Id,
                Setter = static (obj, value) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).Id = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig).GetProperty("Id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::System.Guid), global::System.Array.Empty<global::System.Type>(), null),
            });
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).Alias!,
                Setter = static (obj, value) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).Alias = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Alias",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig).GetProperty("Alias", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            });
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;
            properties[2] = JsonMetadataServices.CreatePropertyInfo<bool>(options, new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).Enabled,
                Setter = static (obj, value) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).Enabled = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Enabled",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig).GetProperty("Enabled", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            });
            properties[3] = JsonMetadataServices.CreatePropertyInfo<bool>(options, new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).FlipX,
                Setter = static (obj, value) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).FlipX = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "FlipX",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig).GetProperty("FlipX", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            });
            properties[4] = JsonMetadataServices.CreatePropertyInfo<bool>(options, new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).FlipY,
                Setter = static (obj, value) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).FlipY = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "FlipY",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig).GetProperty("FlipY", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            });
            properties[5] = JsonMetadataServices.CreatePropertyInfo<global::System.Uri>(options, new JsonPropertyInfoValues<global::System.Uri>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).WebCamUrlDynamic!,
                Setter = static (obj, value) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).WebCamUrlDynamic = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "WebCamUrlDynamic",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig).GetProperty("WebCamUrlDynamic", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::System.Uri), global::System.Array.Empty<global::System.Type>(), null),
            });
            properties[6] = JsonMetadataServices.CreatePropertyInfo<global::System.Uri>(options, new JsonPropertyInfoValues<global::System.Uri>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).WebCamUrlStatic!,
                Setter = static (obj, value) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).WebCamUrlStatic = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "WebCamUrlStatic",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig).GetProperty("WebCamUrlStatic", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::System.Uri), global::System.Array.Empty<global::System.Type>(), null),
            });
            properties[7] = JsonMetadataServices.CreatePropertyInfo<long>(options, new JsonPropertyInfoValues<long>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).Position,
                Setter = static (obj, value) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).Position = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Position",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig).GetProperty("Position", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(long), global::System.Array.Empty<global::System.Type>(), null),
            });
            properties[8] = JsonMetadataServices.CreatePropertyInfo<long>(options, new JsonPropertyInfoValues<long>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig),
                Converter = null,
                Getter = static (obj) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).Orientation,
                Setter = static (obj, value) => ((global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig)obj).Orientation = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Orientation",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig).GetProperty("Orientation", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(long), global::System.Array.Empty<global::System.Type>(), null),
            });
            return properties;
        }
        
        private void IWebCamConfigSerializeHandler(Utf8JsonWriter writer, global::TelmeNia.API.Print3dServer.Core.Interfaces.IWebCamConfig? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }
            
            writer.WriteStartObject();
            writer.WriteString(PropName_Id, value.Id);
            writer.WriteString(PropName_Alias, value.Alias);
            writer.WriteBoolean(PropName_Enabled, value.Enabled);
            writer.WriteBoolean(PropName_FlipX, value.FlipX);
            writer.WriteBoolean(PropName_FlipY, value.FlipY);
            writer.WritePropertyName(PropName_WebCamUrlDynamic);
            JsonSerializer.Serialize(writer, value.WebCamUrlDynamic, Uri);
            writer.WritePropertyName(PropName_WebCamUrlStatic);
            JsonSerializer.Serialize(writer, value.WebCamUrlStatic, Uri);
            writer.WriteNumber(PropName_Position, value.Position);
            writer.WriteNumber(PropName_Orientation, value.Orientation);
            writer.WriteEndObject();
        }
        
        /// <summary>
        /// Defines the source-generated JSON serialization contract for the given type.
        /// </summary>
        public JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Print3dServerClient> Print3dServerClient
        {
            get => _Print3dServerClient ?? (_Print3dServerClient = (JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Print3dServerClient>)Options.GetTypeInfo(typeof(global::TelmeNia.API.Print3dServer.Core.Print3dServerClient)));
        }
        
        private JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Print3dServerClient> Create_Print3dServerClient(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.Print3dServer.Core.Print3dServerClient>(options, out JsonTypeInfo<global::TelmeNia.API.Print3dServer.Core.Print3dServerClient> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::TelmeNia.API.Print3dServer.Core.Print3dServerClient>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Print3dServerClientPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = null,
                    SerializeHandler = Print3dServerClientSerializeHandler
                };
                
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::TelmeNia.API.Print3dServer.Core.Print3dServerClient>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
