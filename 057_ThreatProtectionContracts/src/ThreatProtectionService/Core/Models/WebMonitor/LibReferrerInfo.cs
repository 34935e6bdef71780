/*
 * JSON referrer result: optional referer details plus URL entries keyed by string, the dictionary
 * starting empty instead of null.
 */
using System.Text.Json.Serialization;

namespace ThreatProtectionService.Core.Models.WebMonitor;

public class LibReferrerInfo
{
    [JsonPropertyName("referer")]
    public LibRefererDetails? Referer { get; set; }
    [JsonPropertyName("urls")]
    public Dictionary<string, LibUrlInfo> Urls { get; set; } = new Dictionary<string, LibUrlInfo>();
}
