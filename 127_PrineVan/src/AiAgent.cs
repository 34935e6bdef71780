using System.Text.Json.Serialization;

namespace PrineVan;

/// <summary>
/// An AI agent tool detected on the system.
/// </summary>
public record AiAgent
{
    /// <summary>
    /// Creates a new AiAgent.
    /// </summary>
    public AiAgent()
    {
        // Fields missing from the JSON stay empty strings, never null.
        Id = string.Empty;
        Name = string.Empty;
    }

    /// <summary>
    /// Gets or sets the unique identifier of the agent.
    /// </summary>
    [JsonPropertyName("id")]
    public string Id { get; init; }

    /// <summary>
    /// Gets or sets the display name of the agent.
    /// </summary>
    [JsonPropertyName("name")]
    public string Name { get; init; }

    /// <summary>
    /// Gets or sets the protection status of the agent.
    /// </summary>
    [JsonPropertyName("status")]
    public AiAgentStatus Status { get; init; }

    /// <summary>
    /// Gets a value indicating whether the agent is currently protected.
    /// </summary>
    [JsonIgnore]
    public bool IsProtected => Status == AiAgentStatus.Protected;
}
