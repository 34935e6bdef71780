/*
 * Keeps a flag saying whether the VPN is mid-transition, updated from the remote service's
 * state-change event. The constructor subscribes and Dispose unsubscribes, so the flag reads false
 * until the first event and stops changing after disposal.
 */
using BrareVan.LorbeRel.Http.Resiliency;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Models.Vpn;
using System;

namespace BrareVan.LorbeRel.Vpn.Handlers
{
    /// <summary>
    /// Tracks whether the Vpn connection is currently changing state.
    /// </summary>
    internal class VpnConnectionChangingCallbackHandler : IConnectionChangingCallbackHandler, IDisposable
    {
        private readonly IVpnServiceRemote _vpnServiceRemote;

        public bool IsConnectionChanging { get; private set; }

        public VpnConnectionChangingCallbackHandler(IVpnServiceRemote vpnServiceRemote)
        {
            _vpnServiceRemote = vpnServiceRemote;

            _vpnServiceRemote.VpnStateChangedEvent += VpnServiceRemoteOnVpnStateChangedEvent;
        }

        private void VpnServiceRemoteOnVpnStateChangedEvent(object sender, ConnectionStateChangedArgs args)
        {
            // Only Connecting or Disconnecting set true; any other state clears it.
            IsConnectionChanging = args.State
                is VpnState.Connecting or
                VpnState.Disconnecting;
        }

        public void Dispose()
        {
            // Without unsubscribing, the remote service's event keeps referencing this handler,
            // holding it alive.
            _vpnServiceRemote.VpnStateChangedEvent -= VpnServiceRemoteOnVpnStateChangedEvent;
        }
    }
}
