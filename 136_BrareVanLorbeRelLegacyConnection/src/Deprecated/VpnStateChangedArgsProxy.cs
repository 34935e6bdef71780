/*
 * Payload passed to OnVpnStateChanged; unlike the status and error payloads, its constructor
 * requires a provider version and takes the state before the connection.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Deprecated
{
    [Obsolete("7.12 and earlier.")]
    public class VpnStateChangedArgsProxy : AbstractVpnArgsProxy
    {
        public VpnStateChangedArgsProxy(VpnStateProxy state, bool isReconnecting, VpnConnectionProxy connection, TimeSpan vpnConnectionDuration, string vpnProviderVersion)
            : base(connection, state, isReconnecting, vpnConnectionDuration, vpnProviderVersion)
        {
        }
    }
}
