/*
 * Extends RateLimitConfig with per-endpoint RateLimitData keyed by string, which is left out of
 * written JSON while the dictionary is null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Responses.Data;

internal record GlobalRateLimitConfig : RateLimitConfig
{
    [JsonPropertyName("endpoint_overrides")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public Dictionary<string, RateLimitData>? EndpointOverrides { get; set; }
}
