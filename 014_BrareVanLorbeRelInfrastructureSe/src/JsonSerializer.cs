/*
 * Wraps System.Text.Json so that every call, on strings, JsonNodes, streams or HttpContent, uses
 * one static options instance. That instance reads numbers written as strings and matches property
 * names regardless of case. It also adds the date, string and enum converters, so nullable dates
 * are read through DateTimeParser and enums fall back to an Unknown member where one exists.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Serialization.Converters;

namespace BrareVan.LorbeRel.Infrastructure.Serialization;

public class JsonSerializer : IJsonSerializer
{
    public T Deserialize<T>(string json)
    {
        // The null-forgiving operator only silences the compiler: JSON null still comes back as
        // null for reference types.
        return System.Text.Json.JsonSerializer.Deserialize<T>(json, _defaultSerializationOptions)!;
    }

    public T Deserialize<T>(JsonNode jsonNode)
    {
        return System.Text.Json.JsonSerializer.Deserialize<T>(jsonNode, _defaultSerializationOptions)!;
    }

    public ValueTask<T> DeserializeAsync<T>(Stream stream, CancellationToken ct = default)
    {
        return System.Text.Json.JsonSerializer.DeserializeAsync<T>(stream, _defaultSerializationOptions, ct)!;
    }

    public async Task<object> DeserializeAsync(Type type, HttpContent content, CancellationToken ct = default)
    {
        // ConfigureAwait(false) keeps the continuation off any captured synchronization context,
        // so a caller that blocks on the task does not deadlock it.
        var result = await content.ReadFromJsonAsync(type, _defaultSerializationOptions, ct).ConfigureAwait(false);
        return result!;
    }

    public async Task<T> DeserializeAsync<T>(HttpContent content, CancellationToken ct = default)
    {
        var result = await content.ReadFromJsonAsync<T>(_defaultSerializationOptions, ct).ConfigureAwait(false);
        return result!;
    }

    public string Serialize<T>(T value)
    {
        return System.Text.Json.JsonSerializer.Serialize(value, _defaultSerializationOptions);
    }

    public Task SerializeAsync<T>(Stream stream, T value, CancellationToken ct = default)
    {
        return System.Text.Json.JsonSerializer.SerializeAsync(stream, value, _defaultSerializationOptions, ct);
    }

    public HttpContent Serialize(object content)
    {
        // JsonContent serializes when the content is written out, using the object's runtime type
        // and the same shared options.
        return JsonContent.Create(content, options: _defaultSerializationOptions);
    }

    /// <summary>
    /// Built once from the defaults and shared by every instance and thread. System.Text.Json locks
    /// options on first use, so converters cannot be added afterwards. AllowReadingFromString lets
    /// the string "42" fill a numeric property.
    /// </summary>
    private static readonly JsonSerializerOptions _defaultSerializationOptions =
        new(JsonSerializerOptions.Default)
        {
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            PropertyNameCaseInsensitive = true,
            Converters =
            {
                new DateTimeConverter(),
                new NullableDateTimeConverter(),
                new DateTimeOffsetConverter(),
                new NullableDateTimeOffsetConverter(),
                new StringConverter(),
                new CustomEnumConverterFactory()
            }
        };
}
