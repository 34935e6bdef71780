/*
 * Reads nullable DateTimeOffset values through DateTimeParser, and writes them either as JSON null
 * or through DateTimeOffsetConverter.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Infrastructure.Serialization.Parsers;

namespace BrareVan.LorbeRel.Infrastructure.Serialization.Converters;

internal class NullableDateTimeOffsetConverter : JsonConverter<DateTimeOffset?>
{
    private readonly DateTimeOffsetConverter _converter = new();

    public override DateTimeOffset? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        string? dateString = reader.GetString();
        // Blank text gives null. Otherwise the offset written in the text is kept, and text with
        // no offset is taken as UTC because the parser uses AssumeUniversal.
        return DateTimeParser.ParseNullableDateTimeOffset(dateString!);
    }

    public override void Write(Utf8JsonWriter writer, DateTimeOffset? value, JsonSerializerOptions options)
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
