using System.Text.Json.Serialization;

namespace BrareVan.HelpDesk.Zendesk.Contracts.Tags;

/// <summary>
/// Body of the ticket tags request: {"tags": [...]}.
/// </summary>
public class TagsDto
{
    [JsonPropertyName("tags")]
    public List<string> Tags { get; set; } = new();
}
