/*
 * Value record of four string identifiers; System.Text.Json reads and writes each one under the
 * snake_case key named in its attribute.
 */
using System.Text.Json.Serialization;

namespace BrareVan.FendaTo.BridaLia.Models;

public record struct AutomationDataContext(
    [property: JsonPropertyName("instance_id")] string InstanceId,
    [property: JsonPropertyName("event_id")] string EventId,
    [property: JsonPropertyName("test_id")] string TestId,
    [property: JsonPropertyName("namespace")] string Namespace
);
