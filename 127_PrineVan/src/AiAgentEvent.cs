using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PrineVan;

/// <summary>
/// An AI agent activity event observed by AI agent protection.
/// </summary>
public record AiAgentEvent
{
    /// <summary>
    /// Creates a new AiAgentEvent.
    /// </summary>
    public AiAgentEvent()
    {
        // Defaults apply when a field is absent from the JSON. An explicit JSON null still sets a
        // string or list to null.
        AgentId = string.Empty;
        AgentName = string.Empty;
        Tool = string.Empty;
        Target = string.Empty;
        Categories = new List<string>();
        // Reason and Source are nullable, yet they read as empty when absent and as null only when
        // the JSON sends null.
        Reason = string.Empty;
        Source = string.Empty;
    }

    /// <summary>
    /// Gets or sets the timestamp of the event in milliseconds since the Unix epoch.
    /// </summary>
    [JsonPropertyName("timestamp_ms")]
    public long TimestampMs { get; init; }

    /// <summary>
    /// Gets or sets the identifier of the agent the event is related to.
    /// </summary>
    [JsonPropertyName("agent_id")]
    public string AgentId { get; init; }

    /// <summary>
    /// Gets or sets the display name of the agent the event is related to.
    /// </summary>
    [JsonPropertyName("agent_name")]
    public string AgentName { get; init; }

    /// <summary>
    /// Gets or sets the name of the tool used by the agent.
    /// </summary>
    [JsonPropertyName("tool")]
    public string Tool { get; init; }

    /// <summary>
    /// Gets or sets the target of the action performed by the agent.
    /// </summary>
    [JsonPropertyName("target")]
    public string Target { get; init; }

    /// <summary>
    /// Gets or sets the verdict of the event.
    /// </summary>
    [JsonPropertyName("verdict")]
    public AiAgentVerdict Verdict { get; init; }

    /// <summary>
    /// Gets or sets the categories that describe the event.
    /// </summary>
    [JsonPropertyName("categories")]
    public List<string> Categories { get; init; }

    /// <summary>
    /// Gets or sets the reason for the verdict, if any.
    /// </summary>
    [JsonPropertyName("reason")]
    public string? Reason { get; init; }

    /// <summary>
    /// Gets or sets the source of the event, if any.
    /// </summary>
    [JsonPropertyName("source")]
    public string? Source { get; init; }

    /// <summary>
    /// Gets the timestamp of the event.
    /// </summary>
    [JsonIgnore]
    public DateTimeOffset Timestamp => DateTimeOffset.FromUnixTimeMilliseconds(TimestampMs);

    /// <summary>
    /// Gets a value indicating whether the event was denied.
    /// </summary>
    [JsonIgnore]
    public bool IsDeny => Verdict == AiAgentVerdict.Deny;

    /// <summary>
    /// Gets a value indicating whether the event concerns an error.
    /// </summary>
    [JsonIgnore]
    public bool IsError => Verdict == AiAgentVerdict.Error;
}
