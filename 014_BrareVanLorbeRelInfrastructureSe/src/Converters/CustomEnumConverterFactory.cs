/*
 * Makes every enum type the serializer meets use an EnumWithDefaultFallbackConverter for that
 * type. That converter wraps a camel-case string enum converter, which handles writing for members
 * without an EnumMember attribute.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Infrastructure.Serialization.Converters;

internal class CustomEnumConverterFactory : JsonConverterFactory
{
    /// <summary>
    /// Uses camel-case names and allows integer values. This one instance is shared by every enum
    /// type the factory serves.
    /// </summary>
    private readonly JsonStringEnumConverter _stringEnumConverter = new(JsonNamingPolicy.CamelCase, true);

    public override bool CanConvert(Type typeToConvert)
    {
        return typeToConvert.IsEnum;
    }

    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
    {
        JsonConverter converter = _stringEnumConverter.CreateConverter(typeToConvert, options)!;

        // The generic type is closed over the requested enum by reflection because that type is
        // known only at run time. The inner converter is passed as the constructor argument.
        Type fallbackConverterType = typeof(EnumWithDefaultFallbackConverter<>).MakeGenericType(typeToConvert);
        object? customEnumConverter = Activator.CreateInstance(fallbackConverterType, converter);

        return (customEnumConverter as JsonConverter)!;
    }
}
