using System.Text.Json;

namespace BrareVan.FendaTo.AlriTra;

/**
 * <summary>
 * Static class with methods for creating debug events payloads.
 * </summary>
 */
internal static class DebugEventsConfigProvider
{
    /// <summary>
    /// Built once and reused for every call, so each payload is serialized with the same enum
    /// handling.
    /// </summary>
    private static readonly JsonSerializerOptions _serializerSettings = CreateJsonSerializerOptions();

    /**
     * <summary>
     * Serializes the event's data with the given debug-related arbitrary data into a simple JSON object.
     * </summary>
     *
     * <param name="payloadData">
     * Event data dictionary, where key is the property name and value is the serializable property value.
     * </param>
     */
    public static string GetArbitraryJsonPayload(
        Dictionary<string, object> payloadData,
        List<(string, object)> debugEventsNameSpaces
    )
    {
        // TryAdd keeps a caller's existing key, so a namespace entry with the same name is
        // dropped, not overwritten. This changes the caller's dictionary in place.
        debugEventsNameSpaces.ForEach(item => payloadData.TryAdd(item.Item1, item.Item2));

        return JsonSerializer.Serialize(payloadData, _serializerSettings);
    }

    private static JsonSerializerOptions CreateJsonSerializerOptions()
    {
        // Writes enums by name, so LogLevel.Error appears as "Error" and not as 4.
        return new JsonSerializerOptions { Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() } };
    }
}
