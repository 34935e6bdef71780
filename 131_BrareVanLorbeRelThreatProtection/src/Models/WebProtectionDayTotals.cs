using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

/// <summary>
/// Represents summary of web filter events blocked in day.
/// </summary>
/// <param name="Day">Day the events got blocked.</param>
/// <param name="AdsBlocked">Number of ads events blocked.</param>
/// <param name="TrackersBlocked">Number of trackers events blocked.</param>
/// <param name="MaliciousWebsitesBlocked">Number of malicious website events blocked.</param>
/// <param name="ScamWebsitesBlocked">Number of scam website events blocked.</param>
public readonly record struct WebProtectionDayTotals(
    DateOnly Day,
    int AdsBlocked,
    int TrackersBlocked,
    int MaliciousWebsitesBlocked,
    int ScamWebsitesBlocked)
{
    /// <summary>
    /// Day the events got blocked.
    /// </summary>
    public DateOnly Day { get; init; } = Day;

    /// <summary>
    /// Number of ads events blocked.
    /// </summary>
    public int AdsBlocked { get; init; } = AdsBlocked;

    /// <summary>
    /// Number of trackers events blocked.
    /// </summary>
    public int TrackersBlocked { get; init; } = TrackersBlocked;

    /// <summary>
    /// Number of malicious website events blocked.
    /// </summary>
    public int MaliciousWebsitesBlocked { get; init; } = MaliciousWebsitesBlocked;

    /// <summary>
    /// Gets number of scam website events blocked.
    /// </summary>
    public int ScamWebsitesBlocked { get; init; } = ScamWebsitesBlocked;
}
