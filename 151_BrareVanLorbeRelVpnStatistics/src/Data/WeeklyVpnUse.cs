namespace BrareVan.LorbeRel.Vpn.Statistics.Data;

/// <summary>
/// Represents the VPN usage for a week.
/// </summary>
/// <param name="VpnOn">The amount of time VPN is on.</param>
public sealed record WeeklyVpnUse(Dictionary<DayOfWeek, TimeSpan> VpnOn);
