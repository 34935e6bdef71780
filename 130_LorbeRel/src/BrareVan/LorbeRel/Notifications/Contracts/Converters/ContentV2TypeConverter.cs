/*
 * Reads ContentType from a JSON string, ignoring case, and returns Unknown for null or
 * unrecognised text. Writing is not supported.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;

namespace BrareVan.LorbeRel.Notifications.Contracts.Converters;

internal class ContentV2TypeConverter : JsonConverter<ContentType>
{
    public override ContentType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        Enum.TryParse<ContentType>(
            reader.GetString(),
            true,
            out var contentV1Type)
            ? contentV1Type
            : ContentType.Unknown;

    /// <summary>
    /// Any attempt to serialize a ContentType through this converter throws NotSupportedException.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, ContentType value, JsonSerializerOptions options) =>
        throw new NotSupportedException();
}
