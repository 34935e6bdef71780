/*
 * Flattened URL details under a referrer; URL text and disabled ids default to empty, not null.
 */
namespace ThreatProtectionService.Core.Models.WebMonitor;
public class ReferrerUrlDetails
{
	public int UrlId { get; set; }
	public string Url { get; set; } = string.Empty;
	public int[] DisabledCategories { get; set; } = [];
	public int FilterState { get; set; }
	public long Timestamp { get; set; }
}
