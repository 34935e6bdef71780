namespace BrareVan.LorbeRel.Vpn.Statistics.Mappers;

using System;
using System.Linq;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Data;
using VpnStateHeartbeat = BrareVan.LorbeRel.Vpn.Statistics.Data.VpnStateHeartbeat;

/// <summary>
/// Maps <see cref="VpnStateHeartbeatDto"/> and <see cref="VpnStateHeartbeat"/> classes.
/// </summary>
internal static class VpnStateHeartbeatMapper
{
    /// <summary>
    /// Maps Array of <see cref="VpnStateHeartbeatDto"/> objects to an array of <see cref="VpnStateHeartbeat"/>.
    /// </summary>
    /// <param name="from">Array of VpnStateHeartbeatDto objects maintaining VPN state.</param>
    /// <param name="timezone">Timezone to convert heartbeat UTC time.</param>
    /// <returns>Array of mapped VpnStateHeartbeat objects.</returns>
    public static VpnStateHeartbeat[] Map(
        this VpnStateHeartbeatDto[] from,
        TimeZoneInfo timezone)
        => from.Select(x => x.Map(timezone)).ToArray();

    /// <summary>
    /// Maps a <see cref="VpnStateHeartbeatDto"/> object to a <see cref="VpnStateHeartbeat"/> object.
    /// </summary>
    /// <param name="from">VpnStateHeartbeatDto containing VPN state data.</param>
    /// <param name="timezone">Timezone to translate heartbeat time.</param>
    /// <returns>Mapped VpnStateHeartbeat object.</returns>
    private static VpnStateHeartbeat Map(
        this VpnStateHeartbeatDto from,
        TimeZoneInfo timezone)
        => new(from.VpnState, TimeZoneInfo.ConvertTimeFromUtc(from.TimestampUtc.DateTime, timezone));
}
