namespace ThreatProtection.Contracts.WebProtection;

/// <summary>
/// Blocked web threats of one local day, as the statistics screen shows them.
/// </summary>
public record WebProtectionDailySummary
{
    public DateTime Date { get; init; }
    public int AdsBlocked { get; init; }
    public int TrackersBlocked { get; init; }
    public int MaliciousWebsitesBlocked { get; init; }
    public int ScamWebsitesBlocked { get; init; }
}

/// <summary>
/// Published while web protection runs whenever the statistics may have changed.
/// </summary>
public record UpdateWebProtectionHistory;
