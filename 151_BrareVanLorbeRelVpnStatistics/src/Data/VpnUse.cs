namespace BrareVan.LorbeRel.Vpn.Statistics.Data;

/// <summary>
/// Represents VPN usage data.
/// </summary>
/// <param name="LastWeek">The VPN usage data for the last week.</param>
/// <param name="ThisWeek">The VPN usage data for the current week.</param>
public sealed record VpnUse(
    WeeklyVpnUse LastWeek,
    WeeklyVpnUse ThisWeek);
