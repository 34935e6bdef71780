/*
 * Turns one JSON object into a BaseContent by picking a concrete model from its "type" property.
 * Read first scans ahead with a copy of the reader to find "type". It then either hands the whole
 * object to JsonSerializer for the matching model or builds a plain BaseContent and fills its
 * order and text by walking the tokens itself. Every step that consumes the object gets the
 * caller's reader by ref, so that reader ends on the object's closing brace. Write is not
 * supported, so the converter works only for reading.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

namespace BrareVan.LorbeRel.Notifications.Contracts.Converters;

public class InAppNotificationContentV2Converter : JsonConverter<BaseContent>
{
    /// <summary>
    /// The property name as UTF-8 bytes, so ValueTextEquals compares raw token bytes without
    /// building a string.
    /// </summary>
    private static readonly byte[] _typeNameUtf8 = "type"u8.ToArray();

    public override BaseContent Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException("Wrong json format, expected object start {");
        }

        // GetContentType takes the reader by value, so its scan moves only a copy and this reader
        // still sits on the opening brace.
        var contentType = GetContentType(reader);

        // The nested Deserialize calls pass no options, so they use default serializer settings,
        // not the options given to Read.
        var baseContent = GetDeserializedContent(ref reader, contentType);

        if (baseContent == null)
        {
            throw new JsonException("Could not deserialize this as BaseContent");
        }

        // A model from JsonSerializer has already consumed the whole object; only a plain
        // BaseContent, from Headline or an unmatched type, still needs the token walk below.
        if (baseContent.GetType().IsSubclassOf(typeof(BaseContent)))
        {
            return baseContent;
        }

        // Example: {"type":"headline","order":2,"text":"Hi"} gives Type Headline, then this loop
        // sets Order 2 and Text "Hi" and returns at the closing brace.
        while (reader.Read())
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.EndObject:
                    return baseContent;
                case JsonTokenType.PropertyName:
                    ReadAndAssignPropertyValue(ref reader, baseContent);
                    // The helper leaves the reader on the property's value; Skip jumps past it
                    // when it is an object or array and does nothing for a single value.
                    reader.Skip();
                    break;
                case JsonTokenType.StartObject:
                    break;
                case JsonTokenType.StartArray:
                    break;
                case JsonTokenType.EndArray:
                    break;
                case JsonTokenType.Comment:
                    break;
                case JsonTokenType.String:
                    break;
                case JsonTokenType.Number:
                    break;
                case JsonTokenType.True:
                    break;
                case JsonTokenType.False:
                    break;
                case JsonTokenType.Null:
                    break;
                case JsonTokenType.None:
                default:
                    break;
            }
        }

        return new BaseContent();
    }

    private static BaseContent? GetDeserializedContent(
        ref Utf8JsonReader reader,
        ContentType contentType)
    {
        // Headline reads nothing and leaves the reader for the loop in Read. Unknown and
        // IconAndText both map to ContentWithImage, and an unmatched type yields a BaseContent
        // whose Type is not set.
        return contentType switch
        {
            ContentType.Headline => new BaseContent { Type = contentType },
            ContentType.Unknown => JsonSerializer.Deserialize<ContentWithImage>(ref reader),
            ContentType.Image => JsonSerializer.Deserialize<Image>(ref reader),
            ContentType.Buttons => JsonSerializer.Deserialize<Buttons>(ref reader),
            ContentType.ButtonsBlock => JsonSerializer.Deserialize<BaseContentList>(ref reader),
            ContentType.PrimaryButton => JsonSerializer.Deserialize<Button>(ref reader),
            ContentType.SecondaryButton => JsonSerializer.Deserialize<Button>(ref reader),
            ContentType.BodyText => JsonSerializer.Deserialize<ContentWithMarkdown>(ref reader),
            ContentType.ExtraText => JsonSerializer.Deserialize<ContentWithMarkdown>(ref reader),
            ContentType.BulletAndText => JsonSerializer.Deserialize<ContentWithStyle>(ref reader),
            ContentType.NumberAndText => JsonSerializer.Deserialize<ContentWithNumber>(ref reader),
            ContentType.IconAndText => JsonSerializer.Deserialize<ContentWithImage>(ref reader),
            _ => new BaseContent()
        };
    }

    private static ContentType GetContentType(
        Utf8JsonReader lookupReader)
    {
        // Only top-level properties are checked, because nested objects and arrays are skipped
        // whole, so a "type" inside them is ignored.
        while (lookupReader.Read())
        {
            switch (lookupReader.TokenType)
            {
                case JsonTokenType.StartObject:
                case JsonTokenType.StartArray:
                    lookupReader.Skip();
                    break;
                case JsonTokenType.PropertyName:
                    if (lookupReader.ValueTextEquals(_typeNameUtf8))
                    {
                        lookupReader.Read();
                        // Matching ignores case. A null or unrecognised value gives Unknown, as
                        // does a missing "type", and a non-string value makes GetString throw.
                        if (!Enum.TryParse<ContentType>(lookupReader.GetString(), true, out var contentType))
                        {
                            return ContentType.Unknown;
                        }

                        return contentType;
                    }

                    break;
            }
        }

        return ContentType.Unknown;
    }

    private static void ReadAndAssignPropertyValue(ref Utf8JsonReader reader, BaseContent baseContent)
    {
        var fieldName = reader.GetString() ?? string.Empty;
        reader.Read();
        // Names match case-insensitively, and other properties are left for the caller to skip. A
        // non-numeric "order" makes GetInt32 throw.
        switch (fieldName.ToLower())
        {
            case "order":
                baseContent.Order = reader.GetInt32();
                return;
            case "text":
                baseContent.Text = reader.GetString() ?? string.Empty;
                return;
        }
    }

    public override void Write(Utf8JsonWriter writer, BaseContent value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
