/*
 * Converts an enum to and from fixed JSON strings through a table of string-value pairs, reading
 * unmatched input as a fallback value.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PrineVan;

internal abstract class WireEnumConverter<T> : JsonConverter<T> where T : struct, Enum
{
    private readonly T _fallback;
    private readonly (string Value, T Enum)[] _values;

    protected WireEnumConverter(T fallback, params (string Value, T Enum)[] values)
    {
        _fallback = fallback;
        _values = values;
    }

    public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.String)
        {
            // Numbers, nulls, objects and arrays are skipped whole, so the reader ends after the
            // token.
            reader.Skip();
            return _fallback;
        }

        var value = reader.GetString();
        // Matching is exact and case-sensitive, so "Deny" yields the fallback; with duplicate
        // strings the first pair wins.
        foreach (var (wire, enumValue) in _values)
        {
            if (wire == value)
            {
                return enumValue;
            }
        }

        return _fallback;
    }

    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
        foreach (var (wire, enumValue) in _values)
        {
            if (EqualityComparer<T>.Default.Equals(enumValue, value))
            {
                writer.WriteStringValue(wire);
                return;
            }
        }

        // A value with no pair is written as the fallback's string.
        Write(writer, _fallback, options);
    }
}
