/*
 * Holds one scripted Braze event. Value and Action arrive wrapped as `{"value": "..."}` objects,
 * and WrappedStringConverter unwraps them to plain strings.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;

internal record ScriptEvent
{
    [JsonPropertyName("eventType")]
    public string EventType { get; init; } = string.Empty;

    [JsonPropertyName("value")]
    [JsonConverter(typeof(WrappedStringConverter))]
    public string? Value { get; init; }

    [JsonPropertyName("action")]
    [JsonConverter(typeof(WrappedStringConverter))]
    public string? Action { get; init; }
}

internal sealed class WrappedStringConverter : JsonConverter<string>
{
    private const string ValuePropertyName = "value";

    public override string? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Read accepts only a JSON object; a bare string token throws JsonException.
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException("Expected start of object for wrapped string value");
        }

        using var document = JsonDocument.ParseValue(ref reader);

        // Example: `{"value":"x"}` reads as "x". A missing `value` property, or a non-string one
        // such as `{"value":3}`, gives null.
        if (document.RootElement.TryGetProperty(ValuePropertyName, out var valueElement) && valueElement.ValueKind == JsonValueKind.String)
        {
            return valueElement.GetString();
        }

        return null;
    }

    /// <summary>
    /// Writes the same wrapper shape, so a written value reads back unchanged.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteString(ValuePropertyName, value);
        writer.WriteEndObject();
    }
}
