using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.TPLite;

/// <summary>
/// Contains summary of blocked events by TpLite.
/// </summary>
/// <param name="Date">Date of blocked events.</param>
/// <param name="AdsAndTrackersBlocked">Number of blocker ads and trackers events on the date.</param>
/// <param name="MaliciousWebsitesBlocked">Number of blocked malicious websites events on the date.</param>
public readonly record struct TpLiteStatisticsDailySummary(
    DateTime Date,
    int AdsAndTrackersBlocked,
    int MaliciousWebsitesBlocked)
{
    /// <summary>
    /// Date of blocked events.
    /// </summary>
    public DateTime Date { get; init; } = Date;

    /// <summary>
    /// Number of blocked ads and trackers events on the date.
    /// </summary>
    public int AdsAndTrackersBlocked { get; init; } = AdsAndTrackersBlocked;

    /// <summary>
    /// Number of blocked malicious websites events on the date.
    /// </summary>
    public int MaliciousWebsitesBlocked { get; init; } = MaliciousWebsitesBlocked;
}
