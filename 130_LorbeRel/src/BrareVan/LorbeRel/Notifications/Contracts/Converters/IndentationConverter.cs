/*
 * Reads an Indentation from a JSON string, ignoring case. A null or unrecognised string gives
 * None, while a numeric string such as "1" parses by value. Writing throws NotSupportedException.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;

namespace BrareVan.LorbeRel.Notifications.Contracts.Converters;

internal class IndentationConverter : JsonConverter<Indentation>
{
    public override Indentation Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return Enum.TryParse<Indentation>(reader.GetString(), true, out var value) ? value : Indentation.None;
    }

    public override void Write(Utf8JsonWriter writer, Indentation value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
