/*
 * One detected URL with its blockable category, allowlist flag, timestamp and the id of its
 * referrer.
 */
using ThreatProtection.Contracts;

namespace ThreatProtectionService.Core.Models.WebMonitor;

public class DetectedUrl
{
    public int Id { get; set; }
    public BlockableCategory ThreatCategory { get; set; }
    public required string Url { get; set; }
    public bool IsAllowlisted { get; set; }
    public DateTimeOffset TimeStamp { get; set; }
    public int ReferrerId { get; set; }
}
