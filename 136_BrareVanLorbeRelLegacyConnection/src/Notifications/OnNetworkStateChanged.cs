/*
 * Publishes a VPN state and protocol through MediatR; IsVpnOn is computed on each read and is true
 * only when the state equals Connected, false for every other state.
 */
using MediatR;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

public class OnNetworkStateChanged(VpnState vpnState, VpnProtocol connectionProtocol) : IBaseEvent, INotification
{
    public VpnState VPNState { get; } = vpnState;
    public VpnProtocol ConnectionProtocol { get; } = connectionProtocol;
    public bool IsVpnOn => VPNState.Equals(VpnState.Connected);
}
