#pragma warning disable CS0162 // Unreachable code detected
#pragma warning disable CS0219 // Variable is assigned but its value is never used
#pragma warning disable CS8601 // Possible null reference assignment
#pragma warning disable CS8602 // Suppress null warning
#pragma warning disable CS8603 // Possible null reference return
#pragma warning disable CS8604 // Possible null reference argument for parameter
#pragma warning disable CS8619 // Nullability of reference types in value doesn't match target type
#pragma warning disable CS8620 // Argument cannot be used for parameter due to differences in the nullability of reference types
#pragma warning disable CS8631 // The type cannot be used as type parameter in the generic type or method. Nullability of type argument doesn't match constraint type.
#pragma warning disable CS8625 // Cannot convert null literal to non-nullable reference type

using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace PrintCostCalculator3d.SourceGeneration {
    public partial class AppSourceGenerationContext : System.Text.Json.Serialization.JsonSerializerContext, System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes one client as a JSON object. The property order in the output is exactly the
        /// order of the write calls below, so moving a call moves that entry in the JSON.
        /// </summary>
        private void RepetierClientSerializeHandler(System.Text.Json.Utf8JsonWriter writer, global::TelmeNia.API.Repetier.RepetierClient value)
        {
            // A null client becomes the JSON null literal and nothing else, so the writer gets no
            // empty braces for it.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            // Every path past the null check has to reach the WriteEndObject at the end, because
            // the start and end calls bracket all the property writes.
            writer.WriteStartObject();

            // Boolean properties are written as JSON true or false literals under the shared
            // PropName_ names.
            writer.WriteBoolean(PropName_IsLoggedIn, value.IsLoggedIn);
            writer.WritePropertyName(PropName_Target);
            // Target is written through the Print3dServerTarget type info rather than by a direct
            // write, so the converter that info carries decides its JSON form.
            System.Text.Json.JsonSerializer.Serialize(writer, value.Target, Print3dServerTarget);
            // When one of these string values is null, WriteString writes the JSON null literal
            // after the name instead of skipping the entry, so the property still appears in the
            // output.
            writer.WriteString(PropName_SessionId, value.SessionId);
            writer.WriteString(PropName_ServerName, value.ServerName);
            writer.WriteString(PropName_CheckOnlineTargetUri, value.CheckOnlineTargetUri);
            writer.WriteBoolean(PropName_LoginRequired, value.LoginRequired);
            writer.WriteString(PropName_ApiKey, value.ApiKey);
            writer.WriteString(PropName_ApiKeyRegexPattern, value.ApiKeyRegexPattern);
            // The name is written first, and RegexSerializeHandler then writes the value into the
            // same writer. That handler has to emit exactly one JSON value, or the object around
            // it is left malformed.
            writer.WritePropertyName(PropName_ApiKeyRegex);
            RegexSerializeHandler(writer, value.ApiKeyRegex);
            writer.WriteBoolean(PropName_OverrideValidationRules, value.OverrideValidationRules);
            // Numeric properties go straight to WriteNumber as plain JSON numbers, so no
            // number-handling setting from the options applies on this path.
            writer.WriteNumber(PropName_FreeDiskSpace, value.FreeDiskSpace);
            writer.WriteNumber(PropName_UsedDiskSpace, value.UsedDiskSpace);
            writer.WriteNumber(PropName_TotalDiskSpace, value.TotalDiskSpace);
            writer.WriteString(PropName_WebCamTarget, value.WebCamTarget);
            writer.WriteNumber(PropName_WebCamIndex, value.WebCamIndex);
            writer.WriteString(PropName_WebCamMultiCamTarget, value.WebCamMultiCamTarget);
            writer.WriteBoolean(PropName_UseRateLimiter, value.UseRateLimiter);
            writer.WriteBoolean(PropName_AuthenticationFailed, value.AuthenticationFailed);
            writer.WriteBoolean(PropName_UpdatingClients, value.UpdatingClients);
            writer.WriteString(PropName_ApiTargetPath, value.ApiTargetPath);
            writer.WriteString(PropName_ApiVersion, value.ApiVersion);
            writer.WriteString(PropName_Id, value.Id);
            writer.WriteBoolean(PropName_IsActive, value.IsActive);
            writer.WriteBoolean(PropName_IsInitialized, value.IsInitialized);
            writer.WriteNumber(PropName_DefaultTimeout, value.DefaultTimeout);
            writer.WriteNumber(PropName_MinimumCooldown, value.MinimumCooldown);
            writer.WriteNumber(PropName_RetriesWhenOffline, value.RetriesWhenOffline);
            writer.WriteBoolean(PropName_ReThrowOnError, value.ReThrowOnError);
            writer.WriteBoolean(PropName_EnableProxy, value.EnableProxy);
            writer.WriteBoolean(PropName_ProxyUserUsesDefaultCredentials, value.ProxyUserUsesDefaultCredentials);
            writer.WriteBoolean(PropName_ProxyUseDefaultCredentials, value.ProxyUseDefaultCredentials);
            writer.WriteBoolean(PropName_SecureProxyConnection, value.SecureProxyConnection);
            writer.WriteString(PropName_ProxyAddress, value.ProxyAddress);
            writer.WriteNumber(PropName_ProxyPort, value.ProxyPort);
            writer.WriteString(PropName_ProxyUser, value.ProxyUser);
            // AuthHeaders follows the same pattern of name first and handler second, and the
            // dictionary handler is responsible for writing the whole collection value.
            writer.WritePropertyName(PropName_AuthHeaders);
            DictionaryStringIAuthenticationHeaderSerializeHandler(writer, value.AuthHeaders);
            writer.WriteNumber(PropName_RefreshInterval, value.RefreshInterval);
            writer.WriteBoolean(PropName_EnablePing, value.EnablePing);
            writer.WriteNumber(PropName_PingInterval, value.PingInterval);
            writer.WriteString(PropName_PingCommand, value.PingCommand);
            writer.WriteString(PropName_WebSocketTargetUri, value.WebSocketTargetUri);
            writer.WriteNumber(PropName_OnRefreshInterval, value.OnRefreshInterval);
            // Closes the object opened after the null check. Without it the object would stay open
            // for whatever is written next.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Cached type info for the header-target enum. The first get asks Options for it and
        /// stores the result in the backing field, and later gets return that stored instance
        /// without another lookup.
        /// </summary>
        public System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.Enums.AuthenticationHeaderTarget> AuthenticationHeaderTarget
        {
            // The cast expects Options to return the generic JsonTypeInfo for exactly this enum
            // type.
            get => _AuthenticationHeaderTarget ??= (System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.Enums.AuthenticationHeaderTarget>)Options.GetTypeInfo(typeof(global::TelmeNia.API.REST.Enums.AuthenticationHeaderTarget));
        }
        /// <summary>
        /// Builds the info for the header-target enum as a value info wrapped around the library's
        /// enum converter for these options.
        /// </summary>
        private System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.Enums.AuthenticationHeaderTarget> Create_AuthenticationHeaderTarget(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When the helper returns true, its jsonTypeInfo is kept as is, and the only change is
            // the resolver marking below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.REST.Enums.AuthenticationHeaderTarget>(options, out JsonTypeInfo<global::TelmeNia.API.REST.Enums.AuthenticationHeaderTarget> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::TelmeNia.API.REST.Enums.AuthenticationHeaderTarget>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::TelmeNia.API.REST.Enums.AuthenticationHeaderTarget>(options));
            }

            // Both branches mark this context as the resolver that produced the info, which is why
            // this assignment sits outside the if.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Cached type info for the type-target enum, with the same first-use lookup and caching as
        /// the header-target property.
        /// </summary>
        public System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.Enums.AuthenticationTypeTarget> AuthenticationTypeTarget
        {
            get => _AuthenticationTypeTarget ??= (System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.Enums.AuthenticationTypeTarget>)Options.GetTypeInfo(typeof(global::TelmeNia.API.REST.Enums.AuthenticationTypeTarget));
        }
        /// <summary>
        /// Same construction as the header-target enum, applied to the type-target enum.
        /// </summary>
        private System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.Enums.AuthenticationTypeTarget> Create_AuthenticationTypeTarget(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.REST.Enums.AuthenticationTypeTarget>(options, out JsonTypeInfo<global::TelmeNia.API.REST.Enums.AuthenticationTypeTarget> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::TelmeNia.API.REST.Enums.AuthenticationTypeTarget>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::TelmeNia.API.REST.Enums.AuthenticationTypeTarget>(options));
            }

            // Set whichever branch supplied the info, as in the other Create_ methods.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Cached type info for the header interface. The header handler does not use it, but it is
        /// available to other callers through Options.
        /// </summary>
        public System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader> IAuthenticationHeader
        {
            get => _IAuthenticationHeader ??= (System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader>)Options.GetTypeInfo(typeof(global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader));
        }
        /// <summary>
        /// Describes the header interface as a JSON object with five properties and a direct
        /// serialize handler.
        /// </summary>
        private System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader> Create_IAuthenticationHeader(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader>(options, out JsonTypeInfo<global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader> jsonTypeInfo))
            {
                // Both creators are null because an interface cannot be constructed, so this info
                // can write headers but has no way to create one when reading. The property list
                // comes from the initializer when the library asks for it.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => IAuthenticationHeaderPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = null,
                    SerializeHandler = IAuthenticationHeaderSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader>(options, objectInfo);
                // A null NumberHandling sets no type-level override, so number handling is left to
                // the options.
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns the five property descriptors in the order Token, Order, Format, Target, Type.
        /// Each getter and setter casts the object to the interface, so the instance passed in must
        /// implement it or the cast throws.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] IAuthenticationHeaderPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array size must match the five descriptors filled in below; any slot left
            // unfilled would stay null.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[5];

            // JsonPropertyName is null, so the JSON name comes from PropertyName after any naming
            // policy in the options. This differs from the handler below, which writes the
            // PropName_ names directly.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                // IsVirtual is true for interface members. AttributeProviderFactory finds the
                // property by reflection only when its attributes are requested, matching on name,
                // type and no index parameters.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader)obj).Token,
                Setter = static (obj, value) => ((global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader)obj).Token = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Token",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader).GetProperty("Token", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            });
            // Token is marked non-nullable for both getting and setting. When the options enforce
            // nullable annotations, a null Token is rejected both when written and when read.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            // Order is an int, so the null-forgiving value! in its setter has no effect at run
            // time.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader)obj).Order,
                Setter = static (obj, value) => ((global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader)obj).Order = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Order",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader).GetProperty("Order", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)
            });

            // Format has the same string shape as Token but keeps the default nullability flags.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader)obj).Format,
                Setter = static (obj, value) => ((global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader)obj).Format = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Format",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader).GetProperty("Format", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            });

            // Target and Type have a null Converter, so the library takes their converters from
            // the options' type infos for the two enum types.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::TelmeNia.API.REST.Enums.AuthenticationHeaderTarget>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::TelmeNia.API.REST.Enums.AuthenticationHeaderTarget>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader)obj).Target,
                Setter = static (obj, value) => ((global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader)obj).Target = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Target",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader).GetProperty("Target", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::TelmeNia.API.REST.Enums.AuthenticationHeaderTarget), global::System.Array.Empty<global::System.Type>(), null)
            });

            // Type is the last descriptor, so it fills the final slot of the five-element array.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::TelmeNia.API.REST.Enums.AuthenticationTypeTarget>(options, new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::TelmeNia.API.REST.Enums.AuthenticationTypeTarget>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = true,
                DeclaringType = typeof(global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader)obj).Type,
                Setter = static (obj, value) => ((global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader)obj).Type = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Type",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader).GetProperty("Type", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::TelmeNia.API.REST.Enums.AuthenticationTypeTarget), global::System.Array.Empty<global::System.Type>(), null)
            });

            return properties;
        }

        /// <summary>
        /// Writes a header directly, without the descriptors, in the same five-property order. For
        /// example, a header with Order 3 produces the Order name followed by the number 3, placed
        /// between the Token and Format entries.
        /// </summary>
        private void IAuthenticationHeaderSerializeHandler(System.Text.Json.Utf8JsonWriter writer, global::TelmeNia.API.REST.Interfaces.IAuthenticationHeader value)
        {
            // A null header is written as JSON null. This also covers null entries that reach this
            // handler from a collection.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_Token, value.Token);
            writer.WriteNumber(PropName_Order, value.Order);
            writer.WriteString(PropName_Format, value.Format);
            // PropName_Target is shared with the client handler above, so both kinds of object use
            // the same encoded name for their Target entries.
            writer.WritePropertyName(PropName_Target);
            // The enums go through the cached type-info properties, so the first header written
            // triggers their lookup through Options.
            System.Text.Json.JsonSerializer.Serialize(writer, value.Target, AuthenticationHeaderTarget);
            writer.WritePropertyName(PropName_Type);
            System.Text.Json.JsonSerializer.Serialize(writer, value.Type, AuthenticationTypeTarget);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Cached type info for RestApiClient, looked up through Options on first access like the
        /// others.
        /// </summary>
        public System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.RestApiClient> RestApiClient
        {
            get => _RestApiClient ??= (System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.RestApiClient>)Options.GetTypeInfo(typeof(global::TelmeNia.API.REST.RestApiClient));
        }
        /// <summary>
        /// Describes RestApiClient as an object that can be created through its parameterless
        /// constructor, unlike the interface above, so it can be read as well as written.
        /// </summary>
        private System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.REST.RestApiClient> Create_RestApiClient(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.REST.RestApiClient>(options, out JsonTypeInfo<global::TelmeNia.API.REST.RestApiClient> jsonTypeInfo))
            {
                // ConstructorAttributeProviderFactory finds that same parameterless constructor by
                // reflection, including a non-public one, and only when its attributes are
                // requested.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::TelmeNia.API.REST.RestApiClient> objectInfo = new()
                {
                    ObjectCreator = () => new global::TelmeNia.API.REST.RestApiClient(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => RestApiClientPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::TelmeNia.API.REST.RestApiClient).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = RestApiClientSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::TelmeNia.API.REST.RestApiClient>(options, objectInfo);
                // As with the header interface, a null NumberHandling leaves number handling to
                // the options.
                jsonTypeInfo.NumberHandling = null;
            }

            // The resolver marking is applied whether this method built the info or the helper
            // supplied it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
