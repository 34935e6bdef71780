/*
 * Declares conversions between the legacy VpnState, the storage VpnState, the heartbeat entity and
 * its DTO; Mapperly generates the bodies of these partial methods at build time.
 */
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Data;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage.Data;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using Riok.Mapperly.Abstractions;
using vpnLegacy = BrareVan.LorbeRel.LegacyConnection.Common.VPN
    .VpnState;
using vpnLegacyEntity = BrareVan.LorbeRel.Connection.VpnStateHeartbeat
    .Storage.Data.VpnState;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage;

/// <summary>
/// Conversions between VPN state heartbeat domain, persisted entity and shared data contract types.
/// </summary>
[Mapper]
public static partial class VpnStateHeartbeatMapper
{
    /// <summary>
    /// The aliases keep the two VpnState types apart: vpnLegacy is the legacy one, vpnLegacyEntity
    /// the one stored with heartbeats.
    /// </summary>
    public static partial vpnLegacyEntity Map(this vpnLegacy vpnState);

    public static partial vpnLegacy Map(this vpnLegacyEntity vpnStateEntity);

    public static partial VpnStateHeartbeatDto Map(this VpnStateHeartbeatEntity heartbeatEntity);

    public static partial VpnStateHeartbeatEntity Map(this VpnStateHeartbeatDto heartbeatDto);

    /// <summary>
    /// Produces one DTO per entity, in the same order; the history provider uses it for query
    /// replies.
    /// </summary>
    public static partial VpnStateHeartbeatDto[] MapArray(this VpnStateHeartbeatEntity[] heartbeatEntityArray);
}
