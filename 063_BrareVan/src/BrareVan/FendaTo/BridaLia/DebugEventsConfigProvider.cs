/*
 * Serializes an event payload to JSON after merging in the configured namespace entries, with
 * enums written as their names.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.FendaTo.BridaLia;

internal static class DebugEventsConfigProvider
{
    private static readonly JsonSerializerOptions _serializerSettings = CreateJsonSerializerOptions();

    public static string GetArbitraryJsonPayload(
        Dictionary<string, object> payloadData,
        List<(string NameSpace, dynamic? Value)> debugEventsNameSpaces)
    {
        // TryAdd keeps keys that are already present, so a namespace named "message" never
        // replaces the caller's value. The dictionary passed in is modified in place.
        debugEventsNameSpaces.ForEach(item => payloadData.TryAdd(item.NameSpace, item.Value));

        // For example -> {"message":"Helloknock123","value":123, "level":"Warning"}
        return JsonSerializer.Serialize(payloadData, _serializerSettings);
    }

    private static JsonSerializerOptions CreateJsonSerializerOptions()
    {
        var options = new JsonSerializerOptions();
        options.Converters.Add(new JsonStringEnumConverter());
        return options;
    }
}
