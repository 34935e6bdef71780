/*
 * JSON details of one URL: detected and disabled category ids, URL id, an integer filter state and
 * a numeric timestamp, each read from a snake_case key.
 */
using System.Text.Json.Serialization;

namespace ThreatProtectionService.Core.Models.WebMonitor;

public class LibUrlInfo
{
    [JsonPropertyName("detected_categories")]
    public int[] DetectedCategories { get; set; }
    [JsonPropertyName("disabled_categories")]
    public int[] DisabledCategories { get; set; }
    [JsonPropertyName("url_id")]
    public int UrlId { get; set; }
    [JsonPropertyName("filter_state")]
    public int FilterState { get; set; }
    [JsonPropertyName("timestamp")]
    public long Timestamp { get; set; }
}
