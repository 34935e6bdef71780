/*
 * Reads a content card enabled flag and rate limit, and RateLimit is a new empty instance when its
 * key is absent.
 */
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Responses.Data;

internal record ContentCardConfig
{
    [JsonPropertyName("enabled")]
    public bool IsEnabled { get; set; }

    [JsonPropertyName("rate_limit")]
    public RateLimitConfig RateLimit { get; set; } = new();
}
