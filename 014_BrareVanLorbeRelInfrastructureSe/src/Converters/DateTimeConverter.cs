using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Infrastructure.Serialization.Parsers;

namespace BrareVan.LorbeRel.Infrastructure.Serialization.Converters;

internal class DateTimeConverter : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return DateTimeParser.ParseDateTime(reader.GetString()!);
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value);
    }
}
