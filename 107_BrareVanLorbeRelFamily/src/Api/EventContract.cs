/*
 * These are the JSON shapes for posting device events. A request wraps an array of events, and
 * each event has an id, an identifier, a timestamp and an optional count in its metadata.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Family.Api;

internal sealed record EventContract(
    [property: JsonPropertyName("id")]
    string Id,
    [property: JsonPropertyName("identifier")]
    string Identifier,
    [property: JsonPropertyName("timestamp")]
    string Timestamp,
    [property: JsonPropertyName("metadata"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    EventMetadataContract? Metadata);

internal sealed record EventMetadataContract(
    [property: JsonPropertyName("count")]
    int Count);

internal sealed record EventsRequest(
    [property: JsonPropertyName("events")]
    EventContract[] Events);
