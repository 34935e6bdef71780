/*
 * Announces a change of VPN state and the protocol in use, as an event for both event interfaces
 * it implements.
 */
using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.LorbeRel.Connection.Common.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Enums;

namespace BrareVan.LorbeRel.Connection.Contracts.Notifications
{
    public class OnNetworkStateChanged : IBaseEvent, BrareVan.Communication.InProcess.IBaseEvent
    {
        public OnNetworkStateChanged(VpnState vpnState, VpnProtocol connectionProtocol)
        {
            VPNState = vpnState;
            ConnectionProtocol = connectionProtocol;
        }

        public VpnState VPNState { get; }
        public VpnProtocol ConnectionProtocol { get; }

        /// <summary>
        /// True only when the state equals Connected; every other state reads as off.
        /// </summary>
        public bool IsVpnOn => VPNState == VpnState.Connected;
    }
}
