/*
 * Supplies System.Text.Json metadata for two OctoPrint settings models so they can be read and
 * written without reflection-driven discovery. The first method builds the ten property
 * descriptors of SettingsPluginManager. Each descriptor reads and writes through static lambdas
 * that cast the boxed instance, and reflection appears only inside attribute provider factories.
 * For SettingsPlugins, the property caches type info obtained from Options.GetTypeInfo.
 * Create_SettingsPlugins either adopts info from a runtime converter or builds object metadata
 * whose property list comes from SettingsPluginsPropInit. Both the cached info and the property
 * descriptors are bound to a JsonSerializerOptions instance, so metadata made for one options
 * object belongs to that object.
 */
#nullable enable
#pragma warning disable CS9113 // Parameter is unread.
#pragma warning disable IL2026, IL2060, IL3050

namespace PrintCostCalculator3d.SourceGeneration
{
    public partial class AppSourceGenerationContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds and returns the ten JsonPropertyInfo entries for SettingsPluginManager, creating
        /// each one with CreatePropertyInfo against the given options. Slot i always holds the
        /// descriptor built from infoi, and the serializer takes the properties in this array
        /// order. Adding a property to the model needs a new values block, a new slot and a larger
        /// array, or the property is simply absent from JSON.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] SettingsPluginManagerPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The length must equal the number of slots filled below, which is indexes 0 through
            // 9; a larger array would leave trailing null entries.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[10];

            // PropertyName holds the CLR name, and JsonPropertyName is null, so the JSON key comes
            // from the options' naming policy. With no policy, the key is "ConfirmDisable"
            // unchanged. IgnoreCondition null leaves null-skipping to the options-level
            // DefaultIgnoreCondition.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool?>()
            {
                // These flags describe a public, non-virtual instance property rather than a
                // field. HasJsonInclude false fits a public member that needs no attribute to be
                // included.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).ConfirmDisable,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).ConfirmDisable = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ConfirmDisable",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager).GetProperty("ConfirmDisable", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Converter is null, so the converter for bool? is taken from the options when the
            // property info is created. A JSON null maps to a null ConfirmDisable, not to false.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool?>(options, info0);

            // Same shape as ConfirmDisable: a nullable bool keyed by the CLR name after the naming
            // policy is applied.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).DependencyLinks,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).DependencyLinks = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DependencyLinks",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager).GetProperty("DependencyLinks", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool?>(options, info1);

            // Hidden is a list of object. When reading, each element is typed object, so
            // System.Text.Json stores it as a JsonElement rather than as a string or number. When
            // writing, each element is serialized by its runtime type.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<object>>()
            {
                // The null-forgiving operators in the getter and setter only quiet compiler
                // warnings. They add no runtime null check, so a null list still passes through
                // these lambdas.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).Hidden!,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).Hidden = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Hidden",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager).GetProperty("Hidden", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<object>), global::System.Array.Empty<global::System.Type>(), null),
            };

            // The generic argument must match the Hidden property type and the values block above,
            // because the getter and setter are typed against it.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<object>>(options, info2);
            // Declares the getter as non-nullable. This matters only when
            // RespectNullableAnnotations is enabled on the options: writing a null Hidden then
            // throws instead of emitting null.
            properties[2].IsGetNullable = false;
            // Likewise, with RespectNullableAnnotations enabled, reading a JSON null into Hidden
            // throws. With the setting off, both flags have no effect and null round-trips.
            properties[2].IsSetNullable = false;

            // IgnoreThrottled is another nullable bool, and a missing JSON key leaves whatever
            // value the constructor gave it.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).IgnoreThrottled,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).IgnoreThrottled = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IgnoreThrottled",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager).GetProperty("IgnoreThrottled", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Descriptor for IgnoreThrottled, stored at slot 3.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool?>(options, info3);

            // Notices is a System.Uri, which the built-in converter resolved from the options
            // writes and reads as a JSON string.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Uri>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).Notices,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).Notices = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Notices",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager).GetProperty("Notices", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Uri), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Descriptor for Notices. A JSON string that cannot form a Uri makes deserialization
            // fail with a JsonException.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Uri>(options, info4);

            // NoticesTtl is a nullable long. NumberHandling null defers to the options, so under
            // the default strict handling 3600 is accepted but the quoted "3600" is rejected.
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<long?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).NoticesTtl,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).NoticesTtl = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "NoticesTtl",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager).GetProperty("NoticesTtl", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Descriptor for NoticesTtl. Values outside the long range fail to read instead of
            // being truncated.
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<long?>(options, info5);

            // PipArgs is typed object, so any JSON shape is accepted on read and held as a
            // JsonElement. On write, the value is serialized by its runtime type.
            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<object>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).PipArgs!,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).PipArgs = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PipArgs",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager).GetProperty("PipArgs", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(object), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Unlike Hidden, this slot keeps the default nullability flags, so a null PipArgs is
            // written and read as JSON null.
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<object>(options, info6);

            // PipForceUser has the same nullable bool shape as ConfirmDisable.
            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).PipForceUser,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).PipForceUser = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PipForceUser",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager).GetProperty("PipForceUser", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Descriptor for PipForceUser, stored at slot 7.
            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool?>(options, info7);

            // Repository is a Uri handled like Notices: written as a string, and read from a
            // string into a new Uri.
            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Uri>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).Repository,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).Repository = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Repository",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager).GetProperty("Repository", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Uri), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Descriptor for Repository, stored at slot 8.
            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Uri>(options, info8);

            // RepositoryTtl mirrors NoticesTtl: a nullable long that follows the options' number
            // handling.
            var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<long?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager),
                Converter = null,
                Getter = static obj => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).RepositoryTtl,
                Setter = static (obj, value) => ((global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager)obj).RepositoryTtl = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "RepositoryTtl",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPluginManager).GetProperty("RepositoryTtl", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Slot 9 is the last index, which fills the ten-element array completely.
            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<long?>(options, info9);

            // The caller receives a fully populated array, with every slot bound to the same
            // options instance that was passed in.
            return properties;
        }

        /// <summary>
        /// The first read resolves type info through Options.GetTypeInfo, casts it to the generic
        /// form and stores it in _SettingsPlugins. Later reads return the stored value. Nothing
        /// locks the ??=, so two threads reading at the same time may each resolve, and the last
        /// assignment stays.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.OctoPrint.Models.SettingsPlugins> SettingsPlugins => _SettingsPlugins ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.OctoPrint.Models.SettingsPlugins>)Options.GetTypeInfo(typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPlugins));

        /// <summary>
        /// Produces SettingsPlugins metadata for the given options. It takes one of two paths, and
        /// in both the result has its OriginatingResolver set to this context before it is
        /// returned.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.OctoPrint.Models.SettingsPlugins> Create_SettingsPlugins(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When this call returns true, its jsonTypeInfo is used as is and the object metadata
            // below is never built. Only the false path constructs the metadata from the model's
            // own members.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::TelmeNia.API.OctoPrint.Models.SettingsPlugins>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::TelmeNia.API.OctoPrint.Models.SettingsPlugins> jsonTypeInfo))
            {
                // Deserialization creates instances through the parameterless constructor. Because
                // ObjectWithParameterizedConstructorCreator and the constructor parameter
                // initializer are null, no JSON values are bound through constructor arguments.
                // SerializeHandler supplies a prebuilt write path that System.Text.Json can use in
                // place of walking the property metadata.
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::TelmeNia.API.OctoPrint.Models.SettingsPlugins>
                {
                    // PropertyMetadataInitializer ignores its own argument and captures the
                    // options parameter. This keeps the property descriptors bound to the same
                    // options as the type info being built.
                    ObjectCreator = static () => new global::TelmeNia.API.OctoPrint.Models.SettingsPlugins(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SettingsPluginsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::TelmeNia.API.OctoPrint.Models.SettingsPlugins).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = SettingsPluginsSerializeHandler
                };

                // CreateObjectInfo combines the creator, the property initializer and the
                // serialize handler into the type info for these options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::TelmeNia.API.OctoPrint.Models.SettingsPlugins>(options, objectInfo);
                // Null sets no type-level override, so number handling for SettingsPlugins falls
                // back to the options setting.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set after both branches, so type info from a runtime converter is also attributed to
            // this context.
            jsonTypeInfo.OriginatingResolver = this;
            // The returned info is what the SettingsPlugins property ends up caching when Options
            // resolves it through this method.
            return jsonTypeInfo;
        }
    }
}
