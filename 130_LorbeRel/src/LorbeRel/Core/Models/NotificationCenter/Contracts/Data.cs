/*
 * The message's data part, mapping the JSON keys "event" and "metadata"; either may be null.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class Data
{
    [JsonPropertyName("event")]
    public Event? Event { get; set; }

    [JsonPropertyName("metadata")]
    public Metadata? Metadata { get; set; }
}
