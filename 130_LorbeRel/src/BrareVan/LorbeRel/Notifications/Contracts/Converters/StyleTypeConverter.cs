/*
 * Reads a StyleType from a JSON string, ignoring case, and falls back to Unknown when the string
 * is null or names no member. Writing throws NotSupportedException.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;

namespace BrareVan.LorbeRel.Notifications.Contracts.Converters;

internal class StyleTypeConverter : JsonConverter<StyleType>
{
    public override StyleType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return Enum.TryParse<StyleType>(reader.GetString(), true, out var value) ? value : StyleType.Unknown;
    }

    public override void Write(Utf8JsonWriter writer, StyleType value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
