/*
 * One category's URLs plus raw referer details; both start non-null, and Category is set at
 * creation.
 */
using ThreatProtectionService.Core.Models.WebMonitor;

namespace ThreatProtection.Contracts.WebMonitor;
public class ReferrerInfo
{
    public required string Category { get; init; }
    public List<UrlInfo> Urls { get; set; } = [];
    public LibRefererDetails RefererDetails { get; set; } = new();
}
