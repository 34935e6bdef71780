/*
 * Holds a rate limit's capacity and refill rate as integers, both zero when their JSON keys are
 * absent.
 */
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Responses.Data;

internal record RateLimitData
{
    [JsonPropertyName("capacity")]
    public int Capacity { get; set; }

    [JsonPropertyName("refill_rate")]
    public int RefillRate { get; set; }
}
