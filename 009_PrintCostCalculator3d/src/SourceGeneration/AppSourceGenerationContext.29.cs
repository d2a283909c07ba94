/*
 * Supplies System.Text.Json metadata and writers for two print-server interfaces in the shared
 * serializer context. The job status writer emits one JSON object with its members in a fixed
 * order. It hands nullable numbers, dates and time spans to the context's own nullable type infos,
 * and hands the gcode metadata to its own writer, so those members must also belong to this
 * context. The server client's type info is built once and then cached in a field.
 */
using TelmeNia.API.Moonraker;
using TelmeNia.API.OctoPrint;
using TelmeNia.API.Print3dServer.Core;
using TelmeNia.API.Print3dServer.Core.Enums;
using TelmeNia.API.Print3dServer.Core.Interfaces;
using TelmeNia.API.Repetier;
using TelmeNia.API.REST;
using PrintCostCalculator3d;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace PrintCostCalculator3d.SourceGeneration;

public partial class AppSourceGenerationContext : JsonSerializerContext
{
    /// <summary>
    /// Each key is a cached property-name constant rather than a string built on every call. A null
    /// status becomes a JSON null, not an empty object.
    /// </summary>
    private void IPrint3dJobStatusSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dJobStatus value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        // WriteString writes a JSON null when JobId is null, so the JobId key is present in every
        // written object.
        writer.WriteString(PropName_JobId, value.JobId);
        writer.WritePropertyName(PropName_Done);
        // Nullable members go through JsonSerializer with the matching nullable type info. For
        // example, a Done of 12.5 is written as 12.5, while an unset Done is written as null.
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.Done, NullableDouble);
        writer.WritePropertyName(PropName_DonePercentage);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.DonePercentage, NullableDouble);
        writer.WritePropertyName(PropName_Repeat);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.Repeat, NullableInt64);
        writer.WritePropertyName(PropName_StartTime);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.StartTime, NullableDouble);
        writer.WritePropertyName(PropName_StartTimeGeneralized);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.StartTimeGeneralized, NullableDateTime);
        writer.WritePropertyName(PropName_EndTime);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.EndTime, NullableDouble);
        writer.WritePropertyName(PropName_EndTimeGeneralized);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.EndTimeGeneralized, NullableDateTime);
        writer.WritePropertyName(PropName_FilamentUsed);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.FilamentUsed, NullableDouble);
        writer.WritePropertyName(PropName_RemainingPrintTime);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.RemainingPrintTime, NullableDouble);
        writer.WritePropertyName(PropName_RemainingPrintTimeGeneralized);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.RemainingPrintTimeGeneralized, NullableTimeSpan);
        writer.WritePropertyName(PropName_PrintDuration);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.PrintDuration, NullableDouble);
        writer.WritePropertyName(PropName_PrintDurationGeneralized);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.PrintDurationGeneralized, NullableTimeSpan);
        writer.WritePropertyName(PropName_TotalPrintDuration);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.TotalPrintDuration, NullableDouble);
        writer.WritePropertyName(PropName_TotalPrintDurationGeneralized);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.TotalPrintDurationGeneralized, NullableTimeSpan);
        writer.WriteString(PropName_FileName, value.FileName);
        writer.WriteBoolean(PropName_FileExists, value.FileExists);
        writer.WritePropertyName(PropName_State);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.State, NullablePrint3dJobState);
        writer.WritePropertyName(PropName_Meta);
        // Meta is written inline by its own handler instead of through JsonSerializer, so it
        // follows that handler's layout.
        IGcodeMetaSerializeHandler(writer, value.Meta);
        // Id is read through IPrint3dBase, so the value comes from that interface's member.
        writer.WriteString(PropName_Id, ((IPrint3dBase)value).Id);
        writer.WriteEndObject();
    }

    /// <summary>
    /// The first read asks Options for the type info and stores it in _IPrint3dServerClient. Later
    /// reads return that same stored instance.
    /// </summary>
    public JsonTypeInfo<IPrint3dServerClient> IPrint3dServerClient => _IPrint3dServerClient ??= (JsonTypeInfo<IPrint3dServerClient>)Options.GetTypeInfo(typeof(IPrint3dServerClient));

    private JsonTypeInfo<IPrint3dServerClient> Create_IPrint3dServerClient(JsonSerializerOptions options)
    {
        // A converter supplied at runtime for this type takes precedence. Object metadata is built
        // here only when no such converter exists.
        if (!TryGetTypeInfoForRuntimeCustomConverter<IPrint3dServerClient>(options, out JsonTypeInfo<IPrint3dServerClient> jsonTypeInfo))
        {
            // Both creators are null because an interface offers no constructor. This metadata can
            // therefore write clients but gives no way to create one when reading.
            JsonObjectInfoValues<IPrint3dServerClient> objectInfo = new JsonObjectInfoValues<IPrint3dServerClient>
            {
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => IPrint3dServerClientPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = null,
                SerializeHandler = new System.Action<System.Text.Json.Utf8JsonWriter, TelmeNia.API.Print3dServer.Core.Interfaces.IPrint3dServerClient>(IPrint3dServerClientSerializeHandler),
            };
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            // With NumberHandling set to null, number handling is left to the options.
            jsonTypeInfo.NumberHandling = null;
        }
        // This context is marked as the resolver that produced the info, in both the converter
        // branch and the metadata branch.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
}
