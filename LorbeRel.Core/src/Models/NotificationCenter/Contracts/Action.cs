using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class Action
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("url")]
    public string? Url { get; set; }
}
