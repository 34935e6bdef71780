/*
 * Converts ContentV1Type to and from JSON strings. Reading parses the text ignoring case and falls
 * back to Unknown. Writing emits the enum member name.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Notifications.Contracts.Converters;

internal class ContentTypeConverter : JsonConverter<ContentV1Type>
{
    /// <summary>
    /// A JSON null gives a null string, which TryParse rejects, so it becomes Unknown. A number or
    /// other non-string token makes GetString throw.
    /// </summary>
    public override ContentV1Type Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        Enum.TryParse<ContentV1Type>(
            reader.GetString(),
            true,
            out var contentV1Type)
            ? contentV1Type
            : ContentV1Type.Unknown;

    public override void Write(Utf8JsonWriter writer, ContentV1Type value, JsonSerializerOptions options) => writer.WriteStringValue(value.ToString());
}
