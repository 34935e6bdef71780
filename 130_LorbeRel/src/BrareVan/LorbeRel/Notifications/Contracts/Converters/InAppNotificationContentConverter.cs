/*
 * Reads BaseContent objects polymorphically. A copy of the reader looks ahead for the object's
 * "type" property, and the parsed ContentV1Type picks the class that the real reader is then
 * deserialized into. Headline, Image and BodyText get their own types. Unknown or any other value
 * yields a plain BaseContent whose tokens are skipped. Writing is not supported.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Notifications.Contracts.Converters;

internal class InAppNotificationContentConverter : JsonConverter<BaseContent>
{
    /// <summary>
    /// Property name kept as UTF-8 bytes so ValueTextEquals can compare it without building a
    /// string for each property.
    /// </summary>
    private static readonly byte[] _typeNameUtf8 = "type"u8.ToArray();

    public override BaseContent Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
    {
        // Read must start on the object's opening brace, because both the lookahead and the
        // subtype deserializers expect to consume a whole object from here.
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException("Wrong json format, expected object start {");
        }

        // The reader is passed by value, so the lookahead advances a copy and leaves this reader
        // on the StartObject.
        var contentType = GetContentV1Type(reader);
        var deserializedContent = GetDeserializedContent(ref reader, contentType);
        if (deserializedContent is null)
        {
            throw new JsonException("Could not deserialize this as BaseContent");
        }

        // A subtype deserializer has already consumed the object, so the real reader sits on its
        // EndObject and must not be moved again.
        if (deserializedContent.GetType().IsSubclassOf(typeof(BaseContent)))
        {
            return deserializedContent;
        }

        // A plain BaseContent has consumed nothing, so the reader is moved to the object's own
        // EndObject so the caller does not see the object's remaining tokens.
        reader.Skip();
        return deserializedContent;
    }

    /// <summary>
    /// Only properties at the scanned level are matched. Nested objects and arrays are skipped
    /// whole, so a "type" inside them is ignored. The name match is exact and case-sensitive, while
    /// the value is parsed ignoring case.
    /// </summary>
    private static ContentV1Type GetContentV1Type(Utf8JsonReader lookupReader)
    {
        while (lookupReader.Read())
        {
            switch (lookupReader.TokenType)
            {
                case JsonTokenType.PropertyName when lookupReader.ValueTextEquals(_typeNameUtf8):
                    // Steps from the property name to its value. A JSON null value gives a null
                    // string and therefore Unknown.
                    lookupReader.Read();
                    var stringValue = lookupReader.GetString();
                    return Enum.TryParse<ContentV1Type>(stringValue, true, out var contentV1Type)
                        ? contentV1Type
                        : ContentV1Type.Unknown;
                case JsonTokenType.StartObject or JsonTokenType.StartArray:
                    lookupReader.Skip();
                    break;
            }
        }

        return ContentV1Type.Unknown;
    }

    /// <summary>
    /// Subtypes are deserialized with default serializer options, not the options passed to Read.
    /// Values other than the four listed produce a BaseContent whose Type is left at its default.
    /// </summary>
    private static BaseContent? GetDeserializedContent(ref Utf8JsonReader reader, ContentV1Type contentType) =>
        contentType switch
        {
            ContentV1Type.Unknown => new BaseContent
            {
                Type = contentType
            },
            ContentV1Type.Headline => JsonSerializer.Deserialize<Headline>(ref reader),
            ContentV1Type.Image => JsonSerializer.Deserialize<Image>(ref reader),
            ContentV1Type.BodyText => JsonSerializer.Deserialize<BodyText>(ref reader),
            _ => new BaseContent()
        };

    public override void Write(
        Utf8JsonWriter writer,
        BaseContent value,
        JsonSerializerOptions options) => throw new NotSupportedException();
}
