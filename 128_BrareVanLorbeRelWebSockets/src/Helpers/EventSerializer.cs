/*
 * Thin wrapper over System.Text.Json, used for outgoing messages and incoming payloads.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.WebSockets.Helpers;

internal class EventSerializer : IEventSerializer
{
    /// <summary>
    /// Properties declared as object deserialize to JsonElement.
    /// </summary>
    private readonly JsonSerializerOptions _defaultOptions = new()
    {
        UnknownTypeHandling = JsonUnknownTypeHandling.JsonElement
    };
    
    public string Serialize<T>(T value)
    {
        return JsonSerializer.Serialize(value, _defaultOptions);
    }

    public T? Deserialize<T>(string value)
    {
        // This overload uses the serializer's default options rather than _defaultOptions.
        return JsonSerializer.Deserialize<T>(value);
    }
    
    public object? Deserialize(string value, Type type)
    {
        return JsonSerializer.Deserialize(value, type, _defaultOptions);
    }
}
