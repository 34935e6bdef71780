/*
 * Value-type web protection totals kept per kind: ads, trackers, malicious websites and scam
 * alerts, each paired with an unblocked count, plus ads-and-trackers and advanced browsing counts.
 * Being a record struct, two snapshots with equal counts compare equal.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public record struct WebProtectionStatistics
{
    public int AdsAndTrackersCount { get; set; }
    public int AdsCount { get; set; }
    public int AdsUnblockedCount { get; set; }
    public int TrackersCount { get; set; }
    public int TrackersUnblockedCount { get; set; }
    public int AdvancedBrowsingProtectionCount { get; set; }
    public int MaliciousWebsitesCount { get; set; }
    public int MaliciousWebsitesUnblockedCount { get; set; }
    public int ScamAndFraudAlertCount { get; set; }
    public int ScamAndFraudAlertUnblockedCount { get; set; }
}
