namespace BrareVan.BrazeWrapper.Models.Responses.Data;

using System.Text.Json.Serialization;

/// <summary>
/// Maps the service's banner settings; when a key is missing from the JSON, the flag reads as false
/// and both limits read as zero.
/// </summary>
internal record BannerConfig
{
    /// <summary>
    /// Gets or sets custom banners enable/disable flag.
    /// </summary>
    [JsonPropertyName("enabled")]
    public bool IsEnabled { get; set; }

    /// <summary>
    /// Gets or sets size of dismissals cache.
    /// </summary>
    [JsonPropertyName("dismissals_cache_size")]
    public int DismissalsCacheSize { get; set; }

    /// <summary>
    /// Gets or sets max amount of banner placements that can be subscribed to.
    /// </summary>
    [JsonPropertyName("max_placements")]
    public int MaxPlacements { get; set; }
}
