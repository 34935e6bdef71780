/*
 * Detected URL, required at creation, with threat category, allowlist flag, time and a referrer
 * id.
 */
namespace ThreatProtection.Contracts.Ipc.Models.WebMonitor;
public class DetectedUrl
{
    public int Id { get; set; } = 0;
    public BlockableCategory ThreatCategory { get; set; }
    public required string Url { get; set; }
    public bool IsAllowlisted { get; set; }
    public DateTimeOffset TimeStamp { get; set; }
    public int ReferrerId { get; set; }
}
