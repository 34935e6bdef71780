/*
 * One URL entry: id, text fixed at creation, filter state, time, and disabled category ids that
 * default to empty.
 */
using ThreatProtectionService.Core.Models.WebProtection;

namespace ThreatProtection.Contracts.WebMonitor;
public class UrlInfo
{
    public int UrlId { get; set; }
    public required string Url { get; init; }
    public ReferrerFilterState FilterState { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public int[] DisabledCategories { get; set; } = [];
}
