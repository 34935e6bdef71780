using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Infrastructure.Serialization.Converters;

/// <summary>
/// Returns enum member value with specified EnumMember attribute if enum is read successful,
/// otherwise returns member with value "Unknown" (which is used as a default fallback value),
/// or throws if there is no member with "Unknown" value.
/// </summary>
/// <typeparam name="T">Enum type</typeparam>
internal class EnumWithDefaultFallbackConverter<T> : JsonConverter<T> where T : struct, Enum
{
    private const string UnknownValue = "Unknown";

    private readonly JsonConverter<T> _enumConverter;

    /// <summary>
    /// ThreadStatic makes each thread, for each enum type, build and keep its own map on its first
    /// Read.
    /// </summary>
    [ThreadStatic]
    private static IDictionary<string, T>? _enumValueMap;

    [ThreadStatic]
    private static T? _fallbackValue;

    public EnumWithDefaultFallbackConverter(JsonConverter<T> enumConverter)
    {
        _enumConverter = enumConverter;
    }

    public override bool CanConvert(Type typeToConvert)
    {
        return typeToConvert.IsEnum;
    }

    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
        object? boxedValue = value;
        // A combined flags value prints as "A, B", which matches no field. In that case GetField
        // returns null and the inner converter writes the value.
        string? name = boxedValue.ToString();

        FieldInfo? fieldInfo = typeof(T).GetField(name!);

        var attribute = fieldInfo?.GetCustomAttribute<EnumMemberAttribute>();
        if (fieldInfo is not null && attribute is not null)
        {
            writer.WriteStringValue(attribute.Value);
            return;
        }

        // With no EnumMember attribute, the value is written as its camelCase name through the
        // inner converter.
        _enumConverter.Write(writer, value, options);
    }

    public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        InitMap();

        // Only string tokens are handled. GetString throws on a numeric token, even though writing
        // may emit integers.
        string? value = reader.GetString();
        // Lookup is case-insensitive against either the EnumMember value or the field name.
        if (value is not null && _enumValueMap!.TryGetValue(value, out T enumMemberValue))
        {
            return enumMemberValue;
        }

        // Any unmatched string, or a null one, maps to the member keyed "Unknown" when the enum
        // has one.
        if (_fallbackValue.HasValue)
        {
            return _fallbackValue.Value;
        }

        throw new SerializationException($"Could not parse enum value {value} of type {typeof(T)}");
    }

    private static void InitMap()
    {
        if (_enumValueMap != null)
        {
            return;
        }

        _enumValueMap = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);

        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public))
        {
            // Parsing the field name yields the member's value. For a public static enum field
            // this should always succeed.
            if (!Enum.TryParse(field.Name, true, out T enumValue))
            {
                throw new InvalidOperationException($"Error parsing {field.Name}");
            }

            var memberAttribute = field.GetCustomAttribute<EnumMemberAttribute>();
            if (memberAttribute is not null)
            {
                // An attribute value replaces the field name as the key. When two keys collide,
                // the later field wins.
                _enumValueMap[memberAttribute.Value!] = enumValue;
            }
            else
            {
                _enumValueMap[field.Name] = enumValue;
            }
        }

        // Use enum value "Unknown" (case-insensitive) as a fallback value.
        // NOTE: If enum has "Unknown" value it may hide an error of not recognising a new value
        //       sent by API.
        if (_enumValueMap.TryGetValue(UnknownValue, out T fallbackValue))
        {
            _fallbackValue = fallbackValue;
        }
    }
}
