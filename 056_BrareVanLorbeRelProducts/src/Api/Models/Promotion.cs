/*
 * Deserialized shape of a promotion entry, with its JSON property names mapped to nullable
 * properties.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Products.Api.Models;

internal record Promotion
{
    [JsonPropertyName("identifier")]
    public string? Identifier { get; init; }

    [JsonPropertyName("type")]
    public string? Type { get; init; }

    [JsonPropertyName("product")]
    public string? Product { get; init; }

    [JsonPropertyName("metadata")]
    public PromotionMetadata? Metadata { get; init; }
}
