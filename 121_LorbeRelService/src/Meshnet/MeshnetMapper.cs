/*
 * Mapperly generates these methods at build time. They convert the connection library's meshnet
 * return status, meshnet state and VPN state enums into the service's core enums, and each
 * MapValue attribute pairs one source member with one target member. The three methods share the
 * name Map, so the argument type picks the overload. The tunnel uses them to convert states before
 * sending them to clients.
 */
using Riok.Mapperly.Abstractions;
using LibMeshnetReturnStatus = BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums.MeshnetReturnStatus;
using LibMeshnetState = BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums.MeshnetState;
using LibVpnState = BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnState;
using MeshnetMachineUuidVersion = LorbeRel.Core.Models.Meshnet.MeshnetMachineUuidVersion;
using MeshnetReturnStatus = LorbeRel.Core.Meshnet.MeshnetReturnStatus;
using MeshnetState = LorbeRel.Core.Models.Meshnet.MeshnetState;
using VpnState = LorbeRel.Core.Models.Vpn.VpnState;

namespace LorbeRel.Service.Meshnet;

[Mapper]
internal static partial class MeshnetMapper
{
    #region MeshnetReturnStatus
    /// <summary>
    /// Only success and failure are paired explicitly.
    /// </summary>
    [MapValue(LibMeshnetReturnStatus.Success, MeshnetReturnStatus.Success)]
    [MapValue(LibMeshnetReturnStatus.Failure, MeshnetReturnStatus.Failure)]
    public static partial MeshnetReturnStatus Map(LibMeshnetReturnStatus libMeshnetReturnStatus);

    #endregion

    #region MeshnetState
    /// <summary>
    /// This pairing is explicit because the names differ: Disabled becomes Off and Enabled becomes
    /// On. Failed and RetryingPubKeyRegistration keep their names.
    /// </summary>
    [MapValue(LibMeshnetState.Disabled, MeshnetState.Off)]
    [MapValue(LibMeshnetState.Enabled, MeshnetState.On)]
    [MapValue(LibMeshnetState.Failed, MeshnetState.Failed)]
    [MapValue(LibMeshnetState.RetryingPubKeyRegistration, MeshnetState.RetryingPubKeyRegistration)]
    public static partial MeshnetState Map(LibMeshnetState liberationMeshnetState);
    #endregion

    #region VpnState
    /// <summary>
    /// All four VPN states map to members of the same name.
    /// </summary>
    [MapValue(LibVpnState.Disconnected, VpnState.Disconnected)]
    [MapValue(LibVpnState.Connecting, VpnState.Connecting)]
    [MapValue(LibVpnState.Connected, VpnState.Connected)]
    [MapValue(LibVpnState.Disconnecting, VpnState.Disconnecting)]
    public static partial VpnState Map(LibVpnState liberationVpnState);
    #endregion
}
