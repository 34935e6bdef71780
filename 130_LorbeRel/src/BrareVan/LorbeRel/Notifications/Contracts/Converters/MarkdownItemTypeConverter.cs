/*
 * Reads a MarkdownItemType from a JSON string, ignoring case, and falls back to Unknown for a null
 * or unrecognised string; numeric strings parse by value. Writing is not supported and throws
 * NotSupportedException.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;

namespace BrareVan.LorbeRel.Notifications.Contracts.Converters;

internal class MarkdownItemTypeConverter : JsonConverter<MarkdownItemType>
{
    public override MarkdownItemType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return Enum.TryParse<MarkdownItemType>(reader.GetString(), true, out var value)
            ? value
            : MarkdownItemType.Unknown;
    }

    public override void Write(Utf8JsonWriter writer, MarkdownItemType value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
