using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Infrastructure.Serialization.Parsers;

namespace BrareVan.LorbeRel.Infrastructure.Serialization.Converters;

internal class DateTimeOffsetConverter : JsonConverter<DateTimeOffset>
{
    public override DateTimeOffset Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return DateTimeParser.ParseDateTimeOffset(reader.GetString()!);
    }

    public override void Write(Utf8JsonWriter writer, DateTimeOffset value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value);
    }
}
