/*
 * Serializes objects to JSON and back with System.Text.Json, using options that turn null strings
 * into empty strings in both directions.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.NetworkConfiguration.Utilities;

public static class Extensions
{
    public static string ToJson(this object inst) =>
        JsonSerializer.Serialize(inst, GetOptions());

    /// <summary>
    /// A fresh options instance is built on every call.
    /// </summary>
    private static JsonSerializerOptions GetOptions() =>
        new()
        {
            Converters = { new NullToEmptyStringConverter() }
        };

    public static T? FromJson<T>(this string jsonStr) =>
        JsonSerializer.Deserialize<T>(jsonStr, GetOptions());
}

/// <summary>
/// HandleNull makes the serializer pass JSON null tokens to Read, where GetString yields null and
/// is replaced with an empty string.
/// </summary>
internal sealed class NullToEmptyStringConverter : JsonConverter<string>
{
    public override bool HandleNull => true;
    public override bool CanConvert(Type typeToConvert) => typeToConvert == typeof(string);

    public override string Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
        => reader.GetString() ?? string.Empty;

    /// <summary>
    /// A null string is written as "" instead of a JSON null.
    /// </summary>
    public override void Write(
        Utf8JsonWriter writer,
        string value,
        JsonSerializerOptions options)
        => writer.WriteStringValue(value ?? string.Empty);
}
