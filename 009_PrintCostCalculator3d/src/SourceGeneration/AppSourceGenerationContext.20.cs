/*
 * Supplies System.Text.Json with compile-time metadata, so the types listed in the
 * JsonSerializable attributes can be read and written without reflecting over them at runtime. The
 * JsonSourceGenerationOptions attribute turns on indented output for the context's default
 * options. SettingsSerialPropInit builds one JsonPropertyInfo for each SettingsSerial property,
 * wired to static getter and setter lambdas. It returns them in a fixed alphabetical order, and
 * that order becomes the order members are written. Every entry is created against the same
 * options instance passed in, so converters, naming policy and ignore rules all resolve against
 * that one instance.
 */
using TelmeNia.API.OctoPrint.Models;
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Repetier;
using TelmeNia.API.REST;
using PrintCostCalculator3d.Utilities;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace PrintCostCalculator3d.SourceGeneration
{
    [JsonSerializable(typeof(Version))]

    [JsonSerializable(typeof(SecretAppSetting))]

    [JsonSerializable(typeof(RestApiClient))]
    [JsonSerializable(typeof(Print3dServerClient))]
    [JsonSerializable(typeof(RepetierClient))]
    [JsonSerializable(typeof(MoonrakerClient))]
    [JsonSerializable(typeof(OctoPrintClient))]

    [JsonSerializable(typeof(List<IPrint3dServerClient>))]

    [JsonSourceGenerationOptions(WriteIndented = true)]
    public partial class AppSourceGenerationContext : JsonSerializerContext
    {
        /// <summary>
        /// Builds the whole property contract for SettingsSerial from a fixed table rather than
        /// discovering it by reflection. Every entry takes the same two steps: fill a
        /// JsonPropertyInfoValues&lt;T&gt; whose T is the property's declared type, then turn it
        /// into a JsonPropertyInfo bound to options. The getters and setters cast obj straight to
        /// SettingsSerial, so handing them any other object throws InvalidCastException. Each call
        /// allocates a new array and new JsonPropertyInfo objects, so nothing is shared between two
        /// calls, even with the same options.
        /// </summary>
        private static JsonPropertyInfo[] SettingsSerialPropInit(JsonSerializerOptions options)
        {
            // The length 54 must match the entries filled below, indices 0 through 53. To add a
            // SettingsSerial member, grow this size and append a new index. Otherwise the
            // assignment throws IndexOutOfRangeException, or a slot stays null. None of the
            // entries sets an Order, so the serializer writes members in slot order:
            // AbortHeatupOnCancel first and WaitForStart last.
            var props = new JsonPropertyInfo[54];
            // Describes a bool? property. IsProperty and IsPublic mark a public instance property
            // rather than a field. Because the type is Nullable<bool>, JSON true, false and null
            // all round-trip, and null is stored as a null bool? instead of raising an error.
            // Converter, IgnoreCondition and NumberHandling are left null, so the options decide.
            // JsonPropertyName is null, so the JSON key is PropertyName after any naming policy in
            // the options. AttributeProviderFactory reflects the property lazily, only when
            // something asks for its attributes.
            var info0Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).AbortHeatupOnCancel,
                Setter = static (obj, value) => ((SettingsSerial)obj).AbortHeatupOnCancel = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AbortHeatupOnCancel",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("AbortHeatupOnCancel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            // CreatePropertyInfo turns the plain values into a JsonPropertyInfo tied to this
            // options instance. Because Converter was null, the bool? converter is resolved from
            // options, so a custom bool? converter registered there replaces the built-in
            // handling. A document with no AbortHeatupOnCancel key never calls the setter, and the
            // instance keeps the value it already held.
            props[0] = JsonMetadataServices.CreatePropertyInfo(options, info0Values);
            // AckMax is read as a 64-bit signed integer or null. A JSON 5000 is stored as 5000. A
            // JSON 5000.5, or 9223372036854775808 (one past long.MaxValue), cannot fit, and the
            // read fails with JsonException. A quoted "5000" is rejected unless the options allow
            // reading numbers from strings, because this entry sets no NumberHandling of its own.
            var info1Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).AckMax,
                Setter = static (obj, value) => ((SettingsSerial)obj).AckMax = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AckMax",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("AckMax", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 1 places AckMax right after AbortHeatupOnCancel in the written object. A null
            // AckMax is written as JSON null unless the options' default ignore condition drops
            // null values.
            props[1] = JsonMetadataServices.CreatePropertyInfo(options, info1Values);
            // AdditionalBaudrates is typed object[], so its elements have no fixed shape. Under
            // default options each element is read as a JsonElement, whatever number or string the
            // JSON holds. On write each element is dispatched by its runtime type, which the
            // options must be able to resolve. The explicit (object[]) cast in the getter keeps
            // the lambda's return type equal to the generic argument of
            // JsonPropertyInfoValues<object[]>.
            var info2Values = new JsonPropertyInfoValues<object[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => (object[])((SettingsSerial)obj).AdditionalBaudrates,
                Setter = static (obj, value) => ((SettingsSerial)obj).AdditionalBaudrates = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AdditionalBaudrates",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("AdditionalBaudrates", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(object[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            // The object[] entry is created the same way as the value-typed ones. Only the two
            // nullability lines that follow mark it as a reference-typed member.
            props[2] = JsonMetadataServices.CreatePropertyInfo(options, info2Values);
            // IsGetNullable false records that the getter returns a non-nullable reference. It
            // changes behaviour only when the options respect nullable annotations: then writing a
            // SettingsSerial whose AdditionalBaudrates is null throws instead of emitting null.
            // With that option off, null is written as JSON null.
            props[2].IsGetNullable = false;
            // IsSetNullable false is the read-side counterpart. With nullable annotations
            // respected, a JSON null for AdditionalBaudrates fails deserialization instead of
            // assigning null. An empty JSON array [] is not null, so it is accepted and gives a
            // zero-length object[].
            props[2].IsSetNullable = false;
            // AdditionalPorts follows the same object[] pattern as AdditionalBaudrates, including
            // the cast in the getter. Under default options, a JSON array such as [1, "a"] reads
            // as two JsonElement values of different kinds, because no element type narrows them.
            var info3Values = new JsonPropertyInfoValues<object[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => (object[])((SettingsSerial)obj).AdditionalPorts,
                Setter = static (obj, value) => ((SettingsSerial)obj).AdditionalPorts = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AdditionalPorts",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("AdditionalPorts", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(object[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 3 keeps AdditionalPorts between AdditionalBaudrates and AlwaysSendChecksum in
            // the alphabetical sequence that the output follows.
            props[3] = JsonMetadataServices.CreatePropertyInfo(options, info3Values);
            // Both nullability flags are false for every reference-typed member in this table (the
            // object[], long[], string[] and string ones) and for none of the bool? or long?
            // members, whose nullability comes from Nullable<T>. A new reference-typed member
            // needs the same pair of lines to be checked the same way.
            props[3].IsGetNullable = false;
            props[3].IsSetNullable = false;
            // AlwaysSendChecksum takes only JSON true, false or null. A string such as "true", or
            // a number such as 1, is not a boolean token, so the built-in converter throws
            // JsonException. AlwaysSendChecksum and NeverSendChecksum are stored independently;
            // nothing in this table relates the two.
            var info4Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).AlwaysSendChecksum,
                Setter = static (obj, value) => ((SettingsSerial)obj).AlwaysSendChecksum = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AlwaysSendChecksum",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("AlwaysSendChecksum", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Each entry is independent of the others, so slot 4 affects only where
            // AlwaysSendChecksum appears in the output, not how any other member is read.
            props[4] = JsonMetadataServices.CreatePropertyInfo(options, info4Values);
            // Autoconnect is handled like the other bool? entries. Its AttributeProviderFactory
            // asks GetProperty for an exact return type of bool? with no index parameters. If the
            // property's type changed without this line changing, the lookup would find no match
            // and return null.
            var info5Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).Autoconnect,
                Setter = static (obj, value) => ((SettingsSerial)obj).Autoconnect = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Autoconnect",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("Autoconnect", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[5] = JsonMetadataServices.CreatePropertyInfo(options, info5Values);
            // Baudrate holds a single long?, separate from the long[] BaudrateOptions that
            // follows. A JSON 115200 stores 115200. A JSON -1 is also accepted, because nothing
            // here limits the range beyond what long can hold. A JSON 2.0 fails even though it is
            // a whole number, because the reader requires an integer literal for long.
            var info6Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).Baudrate,
                Setter = static (obj, value) => ((SettingsSerial)obj).Baudrate = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Baudrate",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("Baudrate", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 6 sits before BaudrateOptions, so under any naming policy that keeps the order
            // of names, the single value is written before the list.
            props[6] = JsonMetadataServices.CreatePropertyInfo(options, info6Values);
            // BaudrateOptions is a long[]. A JSON array [9600, 115200] reads into a new
            // two-element array, and [] reads into a zero-length one. Any element that is null,
            // fractional or outside long's range makes the whole read fail, because a long element
            // cannot hold null and the converter does not round.
            var info7Values = new JsonPropertyInfoValues<long[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).BaudrateOptions,
                Setter = static (obj, value) => ((SettingsSerial)obj).BaudrateOptions = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "BaudrateOptions",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("BaudrateOptions", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[7] = JsonMetadataServices.CreatePropertyInfo(options, info7Values);
            // With nullable annotations respected, a null BaudrateOptions throws on write. The
            // elements themselves are not checked, since long can never be null.
            props[7].IsGetNullable = false;
            // The same rule applies on read: a JSON null for BaudrateOptions is refused only when
            // the options respect nullable annotations. Otherwise it assigns null.
            props[7].IsSetNullable = false;
            // BlockWhileDwelling is another bool? member. A missing key leaves the current value,
            // an explicit null clears it to a null bool?, and true or false sets it.
            var info8Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).BlockWhileDwelling,
                Setter = static (obj, value) => ((SettingsSerial)obj).BlockWhileDwelling = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "BlockWhileDwelling",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("BlockWhileDwelling", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[8] = JsonMetadataServices.CreatePropertyInfo(options, info8Values);
            // BlockedCommands is a string[], and each JSON string becomes one element in document
            // order. The flags below govern only the array reference. A JSON null inside the
            // array, as in ["a", null], still reads as a null element, because element nullability
            // is not enforced.
            var info9Values = new JsonPropertyInfoValues<string[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).BlockedCommands,
                Setter = static (obj, value) => ((SettingsSerial)obj).BlockedCommands = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "BlockedCommands",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("BlockedCommands", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 9 places BlockedCommands after BlockWhileDwelling, following the ordinal
            // ordering of the PropertyName values.
            props[9] = JsonMetadataServices.CreatePropertyInfo(options, info9Values);
            // Getter nullability is off, so with annotations respected, a null BlockedCommands
            // array cannot be written. It must be at least an empty array.
            props[9].IsGetNullable = false;
            props[9].IsSetNullable = false;
            // CapAutoreportSdStatus uses the bool? contract: JSON true, false or null only. With
            // no NumberHandling involved, numeric tokens such as 0 or 1 are errors, not booleans.
            var info10Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).CapAutoreportSdStatus,
                Setter = static (obj, value) => ((SettingsSerial)obj).CapAutoreportSdStatus = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CapAutoreportSdStatus",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("CapAutoreportSdStatus", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            // The four Cap-prefixed entries occupy slots 10 to 13 contiguously, because the table
            // is sorted by PropertyName.
            props[10] = JsonMetadataServices.CreatePropertyInfo(options, info10Values);
            // CapAutoreportTemp follows the same bool? handling. The setter assigns the converted
            // value directly, so a read replaces any earlier value without merging.
            var info11Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).CapAutoreportTemp,
                Setter = static (obj, value) => ((SettingsSerial)obj).CapAutoreportTemp = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CapAutoreportTemp",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("CapAutoreportTemp", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[11] = JsonMetadataServices.CreatePropertyInfo(options, info11Values);
            // CapBusyProtocol is a bool? whose setter runs only when its key is present. A
            // document holding just {"CapBusyProtocol": false} changes this single member and
            // leaves every other SettingsSerial property as it was.
            var info12Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).CapBusyProtocol,
                Setter = static (obj, value) => ((SettingsSerial)obj).CapBusyProtocol = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CapBusyProtocol",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("CapBusyProtocol", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[12] = JsonMetadataServices.CreatePropertyInfo(options, info12Values);
            // CapEmergencyParser, like every entry in the table, keeps IsVirtual false and
            // HasJsonInclude false. The serializer therefore treats it as an ordinary public,
            // non-virtual property, included by default rather than by attribute.
            var info13Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).CapEmergencyParser,
                Setter = static (obj, value) => ((SettingsSerial)obj).CapEmergencyParser = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CapEmergencyParser",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("CapEmergencyParser", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[13] = JsonMetadataServices.CreatePropertyInfo(options, info13Values);
            // ChecksumRequiringCommands is a string[] handled like BlockedCommands. A JSON array
            // ["x", "y"] yields a two-element array in the same order. Duplicates are kept as
            // given, because an array does no de-duplication.
            var info14Values = new JsonPropertyInfoValues<string[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).ChecksumRequiringCommands,
                Setter = static (obj, value) => ((SettingsSerial)obj).ChecksumRequiringCommands = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ChecksumRequiringCommands",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("ChecksumRequiringCommands", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 14 keeps ChecksumRequiringCommands after the Cap-prefixed group and before
            // DisconnectOnErrors.
            props[14] = JsonMetadataServices.CreatePropertyInfo(options, info14Values);
            // With annotations respected, writing a null ChecksumRequiringCommands throws, and
            // reading a JSON null for it fails. An empty array passes both checks.
            props[14].IsGetNullable = false;
            props[14].IsSetNullable = false;
            // DisconnectOnErrors is a bool?. Whether a null value is written depends on the
            // options' default ignore condition, because IgnoreCondition here is null rather than
            // a per-property setting.
            var info15Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).DisconnectOnErrors,
                Setter = static (obj, value) => ((SettingsSerial)obj).DisconnectOnErrors = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DisconnectOnErrors",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("DisconnectOnErrors", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[15] = JsonMetadataServices.CreatePropertyInfo(options, info15Values);
            var info16Values = new JsonPropertyInfoValues<string[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).EmergencyCommands,
                Setter = static (obj, value) => ((SettingsSerial)obj).EmergencyCommands = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EmergencyCommands",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("EmergencyCommands", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 16 places EmergencyCommands between DisconnectOnErrors and Exclusive in the
            // output.
            props[16] = JsonMetadataServices.CreatePropertyInfo(options, info16Values);
            // Non-nullable getter: when annotations are respected, a null EmergencyCommands is a
            // write error, not an omitted property.
            props[16].IsGetNullable = false;
            props[16].IsSetNullable = false;
            // Exclusive is a bool?. As with every entry, the lambda receives the value already
            // converted to bool? by the resolved converter, so the setter never sees raw JSON
            // text.
            var info17Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).Exclusive,
                Setter = static (obj, value) => ((SettingsSerial)obj).Exclusive = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Exclusive",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("Exclusive", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[17] = JsonMetadataServices.CreatePropertyInfo(options, info17Values);
            // ExternalHeatupDetection uses the bool? contract. Because JsonPropertyName is null, a
            // naming policy in options (camel case, for example) would change the key written and
            // expected for it, while PropertyName stays as given here.
            var info18Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).ExternalHeatupDetection,
                Setter = static (obj, value) => ((SettingsSerial)obj).ExternalHeatupDetection = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ExternalHeatupDetection",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("ExternalHeatupDetection", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[18] = JsonMetadataServices.CreatePropertyInfo(options, info18Values);
            // FirmwareDetection is a bool? entry. The AttributeProviderFactory for it includes
            // both Public and NonPublic binding flags, so the lookup matches by name and exact
            // type whatever the property's accessibility.
            var info19Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).FirmwareDetection,
                Setter = static (obj, value) => ((SettingsSerial)obj).FirmwareDetection = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FirmwareDetection",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("FirmwareDetection", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 19 closes the F-prefixed names. The next slot starts the single string members
            // interleaved among the bool? ones.
            props[19] = JsonMetadataServices.CreatePropertyInfo(options, info19Values);
            // HelloCommand is a plain string. Escapes such as \n are unescaped on read and
            // re-escaped on write. A number or boolean token in its place fails the read rather
            // than being turned into text, because the string converter accepts only JSON strings
            // and null.
            var info20Values = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).HelloCommand,
                Setter = static (obj, value) => ((SettingsSerial)obj).HelloCommand = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "HelloCommand",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("HelloCommand", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 20 is the first string-typed member, so from here the nullability pair
            // reappears for scalar strings as well as arrays.
            props[20] = JsonMetadataServices.CreatePropertyInfo(options, info20Values);
            // With nullable annotations respected, a null HelloCommand throws on write. An empty
            // string "" is not null and is written normally.
            props[20].IsGetNullable = false;
            // On read, a JSON null for HelloCommand is refused only under respected annotations.
            // Otherwise the setter receives null.
            props[20].IsSetNullable = false;
            // IgnoreErrorsFromFirmware is a bool?, read from true, false or null. Any other token,
            // including the string "false", stops deserialization with JsonException.
            var info21Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).IgnoreErrorsFromFirmware,
                Setter = static (obj, value) => ((SettingsSerial)obj).IgnoreErrorsFromFirmware = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IgnoreErrorsFromFirmware",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("IgnoreErrorsFromFirmware", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[21] = JsonMetadataServices.CreatePropertyInfo(options, info21Values);
            // IgnoreIdenticalResends follows the bool? contract. Setting it from JSON never
            // touches other members, because each setter writes one property only.
            var info22Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).IgnoreIdenticalResends,
                Setter = static (obj, value) => ((SettingsSerial)obj).IgnoreIdenticalResends = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IgnoreIdenticalResends",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("IgnoreIdenticalResends", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[22] = JsonMetadataServices.CreatePropertyInfo(options, info22Values);
            // Log is a bool? whose PropertyName is exactly "Log". Under default options matching
            // is case-sensitive, so a key "log" matches only if the options enable
            // case-insensitive names or a naming policy produces "log".
            var info23Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).Log,
                Setter = static (obj, value) => ((SettingsSerial)obj).Log = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Log",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("Log", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[23] = JsonMetadataServices.CreatePropertyInfo(options, info23Values);
            // LogPositionOnCancel is a bool? entry whose getter returns the stored value
            // unchanged. A null stored value is written as JSON null unless the options ignore
            // nulls.
            var info24Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).LogPositionOnCancel,
                Setter = static (obj, value) => ((SettingsSerial)obj).LogPositionOnCancel = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LogPositionOnCancel",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("LogPositionOnCancel", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[24] = JsonMetadataServices.CreatePropertyInfo(options, info24Values);
            // LogPositionOnPause pairs with LogPositionOnCancel only alphabetically. Each has its
            // own getter and setter, and neither reads the other.
            var info25Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).LogPositionOnPause,
                Setter = static (obj, value) => ((SettingsSerial)obj).LogPositionOnPause = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LogPositionOnPause",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("LogPositionOnPause", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[25] = JsonMetadataServices.CreatePropertyInfo(options, info25Values);
            // LongRunningCommands is a string[]. Order and duplicates are preserved. A single JSON
            // string in place of an array fails the read, because the array converter requires a
            // JSON array token.
            var info26Values = new JsonPropertyInfoValues<string[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).LongRunningCommands,
                Setter = static (obj, value) => ((SettingsSerial)obj).LongRunningCommands = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LongRunningCommands",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("LongRunningCommands", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 26 places LongRunningCommands just before the three MaxTimeouts members.
            props[26] = JsonMetadataServices.CreatePropertyInfo(options, info26Values);
            // As with the other string arrays, a null LongRunningCommands is a write error only
            // when nullable annotations are respected.
            props[26].IsGetNullable = false;
            props[26].IsSetNullable = false;
            // MaxTimeoutsIdle is a long?. A JSON 3 stores 3, and a JSON 0 or a negative value such
            // as -2 is accepted too, since no range check exists beyond long's own limits.
            var info27Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).MaxTimeoutsIdle,
                Setter = static (obj, value) => ((SettingsSerial)obj).MaxTimeoutsIdle = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MaxTimeoutsIdle",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("MaxTimeoutsIdle", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[27] = JsonMetadataServices.CreatePropertyInfo(options, info27Values);
            // MaxTimeoutsLong is another long?. A value past long.MaxValue, such as
            // 9223372036854775808, cannot be represented, so the read throws JsonException instead
            // of wrapping around.
            var info28Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).MaxTimeoutsLong,
                Setter = static (obj, value) => ((SettingsSerial)obj).MaxTimeoutsLong = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MaxTimeoutsLong",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("MaxTimeoutsLong", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[28] = JsonMetadataServices.CreatePropertyInfo(options, info28Values);
            // MaxTimeoutsPrinting is a long?. A JSON null clears it to a null value, while an
            // absent key leaves the existing value, so null and missing are not the same here.
            var info29Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).MaxTimeoutsPrinting,
                Setter = static (obj, value) => ((SettingsSerial)obj).MaxTimeoutsPrinting = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MaxTimeoutsPrinting",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("MaxTimeoutsPrinting", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[29] = JsonMetadataServices.CreatePropertyInfo(options, info29Values);
            // NeverSendChecksum is a bool?. It sits at slot 30, away from AlwaysSendChecksum at
            // slot 4, purely because of alphabetical order.
            var info30Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).NeverSendChecksum,
                Setter = static (obj, value) => ((SettingsSerial)obj).NeverSendChecksum = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "NeverSendChecksum",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("NeverSendChecksum", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[30] = JsonMetadataServices.CreatePropertyInfo(options, info30Values);
            // PausingCommands is a string[] like the other command lists. Reading [] gives a
            // zero-length array, not null, so later code sees an empty list instead of a missing
            // one.
            var info31Values = new JsonPropertyInfoValues<string[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).PausingCommands,
                Setter = static (obj, value) => ((SettingsSerial)obj).PausingCommands = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PausingCommands",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("PausingCommands", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 31 keeps PausingCommands before Port and PortOptions.
            props[31] = JsonMetadataServices.CreatePropertyInfo(options, info31Values);
            // Under respected nullable annotations, a null PausingCommands cannot be written. An
            // empty array satisfies the rule.
            props[31].IsGetNullable = false;
            props[31].IsSetNullable = false;
            // Port is a single string, separate from the string[] PortOptions below. A JSON number
            // such as 5 in its place fails the read, because only string and null tokens map to
            // string.
            var info32Values = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).Port,
                Setter = static (obj, value) => ((SettingsSerial)obj).Port = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Port",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("Port", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 32 places Port directly before PortOptions, so the two appear next to each
            // other in indented output.
            props[32] = JsonMetadataServices.CreatePropertyInfo(options, info32Values);
            // A null Port throws on write when annotations are respected. An empty string "" is
            // still allowed.
            props[32].IsGetNullable = false;
            props[32].IsSetNullable = false;
            // PortOptions is a string[]. ["a", "b"] reads as two elements, and a nested array
            // element such as [["a"]] fails, because each element must be a string or null.
            var info33Values = new JsonPropertyInfoValues<string[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).PortOptions,
                Setter = static (obj, value) => ((SettingsSerial)obj).PortOptions = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PortOptions",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("PortOptions", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 33 ends the P-prefixed members before RepetierTargetTemp.
            props[33] = JsonMetadataServices.CreatePropertyInfo(options, info33Values);
            // A null PortOptions is rejected on write under respected annotations, matching the
            // rule for every other reference-typed member in the table.
            props[33].IsGetNullable = false;
            props[33].IsSetNullable = false;
            // RepetierTargetTemp is a bool?, handled by the options' bool? converter like the
            // rest. Its lookup in AttributeProviderFactory requires the declared type to stay
            // bool?.
            var info34Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).RepetierTargetTemp,
                Setter = static (obj, value) => ((SettingsSerial)obj).RepetierTargetTemp = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "RepetierTargetTemp",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("RepetierTargetTemp", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[34] = JsonMetadataServices.CreatePropertyInfo(options, info34Values);
            // SdAlwaysAvailable is a bool?. The three Sd-prefixed members in slots 35 and 36 are
            // stored independently of the SD-related long? timeouts further down.
            var info35Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).SdAlwaysAvailable,
                Setter = static (obj, value) => ((SettingsSerial)obj).SdAlwaysAvailable = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SdAlwaysAvailable",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("SdAlwaysAvailable", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[35] = JsonMetadataServices.CreatePropertyInfo(options, info35Values);
            // SdRelativePath is declared bool?, not string, so a JSON string value for it fails
            // the read. Only true, false or null fit.
            var info36Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).SdRelativePath,
                Setter = static (obj, value) => ((SettingsSerial)obj).SdRelativePath = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SdRelativePath",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("SdRelativePath", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[36] = JsonMetadataServices.CreatePropertyInfo(options, info36Values);
            // SendM112OnError is a bool?. Its key is matched against PropertyName exactly as
            // written, digits included, after any naming policy is applied.
            var info37Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).SendM112OnError,
                Setter = static (obj, value) => ((SettingsSerial)obj).SendM112OnError = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SendM112OnError",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("SendM112OnError", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[37] = JsonMetadataServices.CreatePropertyInfo(options, info37Values);
            // SupportResendsWithoutOk is declared string, not bool?. JSON true or false therefore
            // fails the read, and only a JSON string or null is accepted. The nullability lines
            // that follow apply because it is a reference type.
            var info38Values = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).SupportResendsWithoutOk,
                Setter = static (obj, value) => ((SettingsSerial)obj).SupportResendsWithoutOk = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SupportResendsWithoutOk",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("SupportResendsWithoutOk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 38 keeps SupportResendsWithoutOk between SendM112OnError and
            // SwallowOkAfterResend.
            props[38] = JsonMetadataServices.CreatePropertyInfo(options, info38Values);
            // Being a string, SupportResendsWithoutOk gets the non-nullable flags. A null value is
            // a write error under respected annotations.
            props[38].IsGetNullable = false;
            props[38].IsSetNullable = false;
            // SwallowOkAfterResend is a bool?. A missing key leaves its value, null clears it, and
            // true or false sets it.
            var info39Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).SwallowOkAfterResend,
                Setter = static (obj, value) => ((SettingsSerial)obj).SwallowOkAfterResend = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SwallowOkAfterResend",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("SwallowOkAfterResend", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[39] = JsonMetadataServices.CreatePropertyInfo(options, info39Values);
            // TimeoutBaudrateDetectionPause is the first of eleven long? Timeout-prefixed members
            // in slots 40 to 50. Each accepts integer literals within long's range, or null.
            var info40Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TimeoutBaudrateDetectionPause,
                Setter = static (obj, value) => ((SettingsSerial)obj).TimeoutBaudrateDetectionPause = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutBaudrateDetectionPause",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TimeoutBaudrateDetectionPause", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 40 starts the contiguous Timeout group, so in indented output these members
            // appear together.
            props[40] = JsonMetadataServices.CreatePropertyInfo(options, info40Values);
            // TimeoutCommunication is a long?. A JSON 30 stores 30. A JSON "30" in quotes is
            // rejected unless the options allow reading numbers from strings.
            var info41Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TimeoutCommunication,
                Setter = static (obj, value) => ((SettingsSerial)obj).TimeoutCommunication = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutCommunication",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TimeoutCommunication", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[41] = JsonMetadataServices.CreatePropertyInfo(options, info41Values);
            // TimeoutCommunicationBusy is a long? separate from TimeoutCommunication. Setting one
            // in JSON never changes the other.
            var info42Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TimeoutCommunicationBusy,
                Setter = static (obj, value) => ((SettingsSerial)obj).TimeoutCommunicationBusy = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutCommunicationBusy",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TimeoutCommunicationBusy", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[42] = JsonMetadataServices.CreatePropertyInfo(options, info42Values);
            // TimeoutConnection is a long?. A fractional JSON value such as 2.5 cannot be stored
            // in a long, so the read throws JsonException rather than truncating to 2.
            var info43Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TimeoutConnection,
                Setter = static (obj, value) => ((SettingsSerial)obj).TimeoutConnection = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutConnection",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TimeoutConnection", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[43] = JsonMetadataServices.CreatePropertyInfo(options, info43Values);
            // TimeoutDetection is a long?. Without a naming policy its JSON key is exactly
            // "TimeoutDetection", because JsonPropertyName is null.
            var info44Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TimeoutDetection,
                Setter = static (obj, value) => ((SettingsSerial)obj).TimeoutDetection = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutDetection",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TimeoutDetection", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[44] = JsonMetadataServices.CreatePropertyInfo(options, info44Values);
            // TimeoutPositionLogWait is a long?. Negative numbers such as -1 pass through
            // unchanged, because the default converter does no range validation beyond long.
            var info45Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TimeoutPositionLogWait,
                Setter = static (obj, value) => ((SettingsSerial)obj).TimeoutPositionLogWait = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutPositionLogWait",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TimeoutPositionLogWait", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[45] = JsonMetadataServices.CreatePropertyInfo(options, info45Values);
            // TimeoutSdStatus is a long?, distinct from TimeoutSdStatusAutoreport in the next
            // slot. Each has its own getter and setter.
            var info46Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TimeoutSdStatus,
                Setter = static (obj, value) => ((SettingsSerial)obj).TimeoutSdStatus = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutSdStatus",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TimeoutSdStatus", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[46] = JsonMetadataServices.CreatePropertyInfo(options, info46Values);
            // TimeoutSdStatusAutoreport is a long?. On write, a null value is emitted as JSON null
            // unless the options' default ignore condition skips nulls.
            var info47Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TimeoutSdStatusAutoreport,
                Setter = static (obj, value) => ((SettingsSerial)obj).TimeoutSdStatusAutoreport = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutSdStatusAutoreport",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TimeoutSdStatusAutoreport", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[47] = JsonMetadataServices.CreatePropertyInfo(options, info47Values);
            // TimeoutTemperature is a long?. A value of 0 is written as 0, not skipped, unless the
            // options ignore default values; for a long? the default is null, not 0.
            var info48Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TimeoutTemperature,
                Setter = static (obj, value) => ((SettingsSerial)obj).TimeoutTemperature = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutTemperature",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TimeoutTemperature", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[48] = JsonMetadataServices.CreatePropertyInfo(options, info48Values);
            // TimeoutTemperatureAutoreport is a long?, read and written through the same
            // options-resolved converter as the other Timeout members.
            var info49Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TimeoutTemperatureAutoreport,
                Setter = static (obj, value) => ((SettingsSerial)obj).TimeoutTemperatureAutoreport = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutTemperatureAutoreport",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TimeoutTemperatureAutoreport", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[49] = JsonMetadataServices.CreatePropertyInfo(options, info49Values);
            // TimeoutTemperatureTargetSet is the last long? member. An out-of-range literal such
            // as -9223372036854775809 fails just as overflow on the positive side does.
            var info50Values = new JsonPropertyInfoValues<long?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TimeoutTemperatureTargetSet,
                Setter = static (obj, value) => ((SettingsSerial)obj).TimeoutTemperatureTargetSet = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutTemperatureTargetSet",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TimeoutTemperatureTargetSet", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(long?), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 50 closes the Timeout group. The remaining three slots hold TriggerOkForM29,
            // UseParityWorkaround and WaitForStart.
            props[50] = JsonMetadataServices.CreatePropertyInfo(options, info50Values);
            // TriggerOkForM29 is a bool?. The digits in its PropertyName are part of the key as
            // written, so a naming policy changes only the letters its rules touch.
            var info51Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).TriggerOkForM29,
                Setter = static (obj, value) => ((SettingsSerial)obj).TriggerOkForM29 = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TriggerOkForM29",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("TriggerOkForM29", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            props[51] = JsonMetadataServices.CreatePropertyInfo(options, info51Values);
            // UseParityWorkaround is declared string, not bool?. A JSON boolean for it fails the
            // read, and only a JSON string or null is accepted.
            var info52Values = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).UseParityWorkaround,
                Setter = static (obj, value) => ((SettingsSerial)obj).UseParityWorkaround = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UseParityWorkaround",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("UseParityWorkaround", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 52 is the last reference-typed member, so it is the last entry that needs the
            // nullability pair.
            props[52] = JsonMetadataServices.CreatePropertyInfo(options, info52Values);
            // A null UseParityWorkaround is a write error only when the options respect nullable
            // annotations.
            props[52].IsGetNullable = false;
            props[52].IsSetNullable = false;
            // WaitForStart is a bool? and the last member alphabetically, so it is the final
            // property in every written SettingsSerial object.
            var info53Values = new JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SettingsSerial),
                Converter = null,
                Getter = static obj => ((SettingsSerial)obj).WaitForStart,
                Setter = static (obj, value) => ((SettingsSerial)obj).WaitForStart = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "WaitForStart",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SettingsSerial).GetProperty("WaitForStart", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 53 is the highest index the 54-element array allows. Adding another entry
            // without enlarging the array would throw IndexOutOfRangeException here.
            props[53] = JsonMetadataServices.CreatePropertyInfo(options, info53Values);
            // By this point every slot from 0 to 53 has been assigned, so the returned array holds
            // no null JsonPropertyInfo.
            return props;
        }
    }
}
