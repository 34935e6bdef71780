/*
 * JSON referrer entry; Id and Value have no name attribute, while detected_count and last_updated
 * map snake_case keys.
 */
using System.Text.Json.Serialization;

namespace ThreatProtectionService.Core.Models.WebMonitor;

public class LibReferrer
{
	public int Id { get; set; }
	public string Value { get; set; } = null!;
	[JsonPropertyName("detected_count")]
	public int DetectedCount { get; set; }
	[JsonPropertyName("last_updated")]
	public long LastUpdated { get; set; }
}
