using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Infrastructure.Serialization.Converters;

/// <summary>
/// Reads a number or boolean given where a string is expected as its JSON text, the way the shared
/// options read numbers given as strings.
/// </summary>
internal class StringConverter : JsonConverter<string>
{
    public override string? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return reader.TokenType switch
        {
            JsonTokenType.String => reader.GetString(),
            JsonTokenType.Number or JsonTokenType.True or JsonTokenType.False => Encoding.UTF8.GetString(reader.ValueSpan),
            _ => throw new JsonException($"Cannot read {reader.TokenType} as a string")
        };
    }

    public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value);
    }
}
