/*
 * Reads nullable DateTime values through DateTimeParser, and writes them either as JSON null or
 * through DateTimeConverter.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Infrastructure.Serialization.Parsers;

namespace BrareVan.LorbeRel.Infrastructure.Serialization.Converters;

internal class NullableDateTimeConverter : JsonConverter<DateTime?>
{
    private readonly DateTimeConverter _converter = new();

    public override DateTime? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        string? dateString = reader.GetString();
        // A null, empty or whitespace string yields null. Other text is parsed as a DateTimeOffset
        // and returned in UTC, so 02:00 at offset +02:00 becomes 00:00 UTC.
        return DateTimeParser.ParseNullableDateTime(dateString!);
    }

    public override void Write(Utf8JsonWriter writer, DateTime? value, JsonSerializerOptions options)
    {
        if (value == null)
        {
            writer.WriteNullValue();
        }
        else
        {
            _converter.Write(writer, value.Value, options);
        }
    }
}
