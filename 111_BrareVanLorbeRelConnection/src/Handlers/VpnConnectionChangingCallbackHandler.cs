/*
 * Exposes a flag telling whether the VPN is connecting or disconnecting, kept current from the
 * connection manager's status events.
 */
using Liberation.Vpn.Telio.Management;
using Liberation.Vpn.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.Http.Resiliency;

namespace BrareVan.LorbeRel.Connection.Handlers
{
    internal class VpnConnectionChangingCallbackHandler : IConnectionChangingCallbackHandler
    {
        private readonly IVpnConnectionManager _vpnEventsCallback;

        public bool IsConnectionChanging { get; private set; }

        public VpnConnectionChangingCallbackHandler(IVpnConnectionManager vpnEventsCallback)
        {
            _vpnEventsCallback = vpnEventsCallback;
            // Reset on every event, so any other state clears the flag; it reads false until the
            // first event arrives.
            _vpnEventsCallback.StatusChanged += (_, args) =>
                IsConnectionChanging = args.Status.State is VpnState.Connecting or VpnState.Disconnecting;
        }
    }
}
