namespace BrareVan.LorbeRel.Vpn.Statistics.Contracts.Messages;

/// <summary>
/// Represents a summary of VPN usage for a single day of the current week.
/// </summary>
public record struct MockVpnStatisticsThisWeekDailyUse(int? Hours);
