/*
 * Names a trigger by its id and event type; both strings are required at creation.
 */
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Misc;

internal record TemplatePayload
{
    [JsonPropertyName("trigger_id")]
    public required string TriggerId { get; init; }

    [JsonPropertyName("trigger_event_type")]
    public required string TriggerEventType { get; init; }
}
