/*
 * One web category from the mangler's JSON list, with its numeric id, a name read from "category",
 * and a settable enabled flag.
 */
using System.Text.Json.Serialization;

namespace PrineVan;

public record WebCategory
{
    [JsonPropertyName("id")]
    public uint Id { get; init; }

    [JsonPropertyName("category")]
    public string Name { get; init; } = string.Empty;

    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; }
}
