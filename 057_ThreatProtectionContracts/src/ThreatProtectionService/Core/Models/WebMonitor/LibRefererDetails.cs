/*
 * JSON shape of referer details whose snake_case keys map by attribute: referer text, disabled and
 * detected category ids, an integer filter state and a numeric timestamp.
 */
using System.Text.Json.Serialization;

namespace ThreatProtectionService.Core.Models.WebMonitor;
public class LibRefererDetails
{
    [JsonPropertyName("referer")]
    public string Referer { get; set; }
    [JsonPropertyName("disabled_categories")]
    public int[] DisabledCategories { get; set; }
    [JsonPropertyName("detected_categories")]
    public int[] DetectedCategories { get; set; }
    [JsonPropertyName("filter_state")]
    public int FilterState { get; set; }
    [JsonPropertyName("timestamp")]
    public long Timestamp { get; set; }
}
