/*
 * Supplies JSON metadata and write logic for the globalization types DateTimeFormatInfo,
 * DigitShapes and NumberFormatInfo, as one part of a partial serializer context that also acts as
 * a type-info resolver. The public type-info properties resolve metadata through
 * Options.GetTypeInfo on first read and keep it in backing fields. The Create_ methods build that
 * metadata: they take type info for a runtime custom converter when one is found, and otherwise
 * build enum or object info. The DateTimeFormatInfo handler writes its object directly and hands
 * nested arrays, the calendar and enums to other handlers and type infos of this context.
 */
namespace TelmeNia.Shared.Core.SourceGeneration
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "10.0.14.7603")]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::TelmeNia.Shared.Core.Events.LanguageChangedEventArgs))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::TelmeNia.Shared.Core.Localization.LocalizationInfo))]
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(WriteIndented = true)]
    public partial class CoreSourceGenerationContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes a DateTimeFormatInfo as one JSON object without looking up metadata per property.
        /// Names come from the PropName_ fields, and properties are written in a fixed,
        /// case-insensitive alphabetical order. Changing that order changes the output text but not
        /// how a JSON reader sees the object. This method only writes and reads no JSON.
        /// </summary>
        private void DateTimeFormatInfoSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Globalization.DateTimeFormatInfo? value)
        {
            // A null instance becomes the JSON literal null, and no object braces are written.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WritePropertyName(PropName_AbbreviatedDayNames);
            // Each array property writes its name first and then hands the value to
            // StringArraySerializeHandler, so the name and its value stay paired in the writer.
            StringArraySerializeHandler(writer, value.AbbreviatedDayNames);
            writer.WritePropertyName(PropName_AbbreviatedMonthGenitiveNames);
            StringArraySerializeHandler(writer, value.AbbreviatedMonthGenitiveNames);
            writer.WritePropertyName(PropName_AbbreviatedMonthNames);
            StringArraySerializeHandler(writer, value.AbbreviatedMonthNames);
            writer.WriteString(PropName_AMDesignator, value.AMDesignator);
            writer.WritePropertyName(PropName_Calendar);
            // The nested Calendar object is written by its own handler rather than inline.
            CalendarSerializeHandler(writer, value.Calendar);
            writer.WritePropertyName(PropName_CalendarWeekRule);
            // Enum values go through this context's CalendarWeekRule and DayOfWeek type infos, so
            // their format follows those type infos' converters.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.CalendarWeekRule, CalendarWeekRule);
            writer.WriteString(PropName_DateSeparator, value.DateSeparator);
            writer.WritePropertyName(PropName_DayNames);
            StringArraySerializeHandler(writer, value.DayNames);
            writer.WritePropertyName(PropName_FirstDayOfWeek);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.FirstDayOfWeek, DayOfWeek);
            writer.WriteString(PropName_FullDateTimePattern, value.FullDateTimePattern);
            // IsReadOnly is written as a JSON boolean rather than as a string.
            writer.WriteBoolean(PropName_IsReadOnly, value.IsReadOnly);
            writer.WriteString(PropName_LongDatePattern, value.LongDatePattern);
            writer.WriteString(PropName_LongTimePattern, value.LongTimePattern);
            writer.WriteString(PropName_MonthDayPattern, value.MonthDayPattern);
            writer.WritePropertyName(PropName_MonthGenitiveNames);
            StringArraySerializeHandler(writer, value.MonthGenitiveNames);
            writer.WritePropertyName(PropName_MonthNames);
            StringArraySerializeHandler(writer, value.MonthNames);
            writer.WriteString(PropName_NativeCalendarName, value.NativeCalendarName);
            writer.WriteString(PropName_PMDesignator, value.PMDesignator);
            writer.WriteString(PropName_RFC1123Pattern, value.RFC1123Pattern);
            writer.WriteString(PropName_ShortDatePattern, value.ShortDatePattern);
            writer.WritePropertyName(PropName_ShortestDayNames);
            StringArraySerializeHandler(writer, value.ShortestDayNames);
            writer.WriteString(PropName_ShortTimePattern, value.ShortTimePattern);
            writer.WriteString(PropName_SortableDateTimePattern, value.SortableDateTimePattern);
            writer.WriteString(PropName_TimeSeparator, value.TimeSeparator);
            writer.WriteString(PropName_UniversalSortableDateTimePattern, value.UniversalSortableDateTimePattern);
            writer.WriteString(PropName_YearMonthPattern, value.YearMonthPattern);
            writer.WriteEndObject();
        }

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Globalization.DigitShapes> DigitShapes
        {
            // The first read resolves the metadata through Options and stores it in _DigitShapes,
            // and later reads return that field. The cast is needed because GetTypeInfo returns
            // non-generic metadata.
            get => _DigitShapes ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Globalization.DigitShapes>)Options.GetTypeInfo(typeof(global::System.Globalization.DigitShapes));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Globalization.DigitShapes> Create_DigitShapes(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Type info for a runtime custom converter found in options is used first, and the
            // built-in enum handling is only a fallback.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Globalization.DigitShapes>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Globalization.DigitShapes> jsonTypeInfo))
            {
                // The fallback pairs value metadata with the library enum converter. With default
                // options, this converter writes enum members as numbers.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.Globalization.DigitShapes>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::System.Globalization.DigitShapes>(options));
            }
            // Both paths mark this context as the resolver that produced the metadata.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Globalization.NumberFormatInfo> NumberFormatInfo
        {
            // Uses the same caching as DigitShapes: it resolves once through Options and then
            // returns _NumberFormatInfo.
            get => _NumberFormatInfo ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Globalization.NumberFormatInfo>)Options.GetTypeInfo(typeof(global::System.Globalization.NumberFormatInfo));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Globalization.NumberFormatInfo> Create_NumberFormatInfo(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Globalization.NumberFormatInfo>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Globalization.NumberFormatInfo> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::System.Globalization.NumberFormatInfo>
                {
                    // Deserialization creates instances through the public parameterless
                    // constructor and then fills in their properties.
                    ObjectCreator = static () => new global::System.Globalization.NumberFormatInfo(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => NumberFormatInfoPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::System.Globalization.NumberFormatInfo).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = NumberFormatInfoSerializeHandler
                };
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::System.Globalization.NumberFormatInfo>(options, objectInfo);
                // Null sets no number handling for this type, so the setting in the options
                // applies.
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
