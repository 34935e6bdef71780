/*
 * Adds an enabled flag to the capacity and refill rate inherited from RateLimitData.
 */
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Responses.Data;

internal record RateLimitConfig : RateLimitData
{
    [JsonPropertyName("enabled")]
    public bool IsEnabled { get; set; }
}
