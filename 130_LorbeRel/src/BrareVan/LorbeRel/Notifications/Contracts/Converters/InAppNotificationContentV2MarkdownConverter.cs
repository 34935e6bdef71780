/*
 * Turns one JSON object into a MarkdownItem, choosing LinkMarkdownItem when its "type" is
 * Hyperlink. A by-value copy of the reader first scans for "type". A hyperlink object then goes
 * whole to JsonSerializer, while any other type gets a plain MarkdownItem whose bounds are filled
 * by walking the tokens. Write is not supported.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

namespace BrareVan.LorbeRel.Notifications.Contracts.Converters;

internal class InAppNotificationContentV2MarkdownConverter : JsonConverter<MarkdownItem>
{
    private static readonly byte[] _typeNameUtf8 = "type"u8.ToArray();

    public override MarkdownItem Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException("Wrong json format, expected object start {");
        }

        // The reader goes in by value here, so the lookup scan leaves this reader on the opening
        // brace.
        var markdownItemType = GetMarkdownItemType(reader);
        var markdownItem = markdownItemType == MarkdownItemType.Hyperlink
            ? JsonSerializer.Deserialize<LinkMarkdownItem>(ref reader)
            : new MarkdownItem { Type = markdownItemType };

        if (markdownItem == null)
        {
            throw new JsonException("Could not deserialize this as markdown item");
        }

        // A deserialized LinkMarkdownItem has already consumed the object; a plain item still
        // needs the walk below.
        if (markdownItem.GetType().IsSubclassOf(typeof(MarkdownItem)))
        {
            return markdownItem;
        }

        while (reader.Read())
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.EndObject:
                    return markdownItem;
                case JsonTokenType.PropertyName:
                    // The reader goes in by value, so the helper's read of the value does not move
                    // this reader. The next loop pass meets the value token itself.
                    ReadAndAssignPropertyValue(reader, markdownItem);
                    break;
                case JsonTokenType.StartObject:
                // Object or array values are skipped whole here, while single values fall through
                // to the cases below and are ignored.
                case JsonTokenType.StartArray:
                    reader.Skip();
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

        return new MarkdownItem();
    }

    private static MarkdownItemType GetMarkdownItemType(
        Utf8JsonReader lookupReader)
    {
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
                        // Parsing ignores case, so "HYPERLINK" gives Hyperlink; a null,
                        // unrecognised or missing type gives Unknown.
                        if (!Enum.TryParse<MarkdownItemType>(lookupReader.GetString(), true, out var markdownItemType))
                        {
                            return MarkdownItemType.Unknown;
                        }

                        return markdownItemType;
                    }

                    break;
            }
        }

        return MarkdownItemType.Unknown;
    }

    private static void ReadAndAssignPropertyValue(Utf8JsonReader reader, MarkdownItem markdownItem)
    {
        var fieldName = reader.GetString() ?? string.Empty;
        reader.Read();
        // Example: {"lowerBound":3,"upperBound":7} has no type, so it becomes a plain Unknown item
        // with LowerBound 3 and UpperBound 7. Other names are ignored.
        switch (fieldName.ToLower())
        {
            case "lowerbound":
                markdownItem.LowerBound = reader.GetInt32();
                return;
            case "upperbound":
                markdownItem.UpperBound = reader.GetInt32();
                return;
        }
    }

    public override void Write(Utf8JsonWriter writer, MarkdownItem value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
