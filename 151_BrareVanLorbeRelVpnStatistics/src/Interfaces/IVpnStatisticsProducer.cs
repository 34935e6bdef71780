using BrareVan.LorbeRel.Vpn.Statistics.Data;

namespace BrareVan.LorbeRel.Vpn.Statistics.Interfaces;

/// <summary>
/// Represents a VPN statistics producer.
/// </summary>
internal interface IVpnStatisticsProducer
{
    /// <summary>
    /// Retrieves the VPN usage for the specified week.
    /// </summary>
    /// <param name="now">Datetime for now.</param>
    /// <param name="weekStart">The day that represents the start of the week.</param>
    /// <param name="timezone">The time zone for the situation.</param>
    /// <returns>
    /// A task representing the VPN usage for the specified week.
    /// </returns>
    Task<VpnUse> GetVpnUse(DateTime now, DayOfWeek weekStart, TimeZoneInfo timezone);
}
