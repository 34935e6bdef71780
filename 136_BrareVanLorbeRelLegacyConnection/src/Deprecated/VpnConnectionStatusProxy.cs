/*
 * Status payload returned by GetCurrentConnection; it passes no provider version, so
 * VPNProviderVersion is always null here.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Deprecated
{
    [Obsolete("7.12 and earlier.")]
    public class VpnConnectionStatusProxy : AbstractVpnArgsProxy
    {
        public VpnConnectionStatusProxy(VpnConnectionProxy connection, VpnStateProxy state, bool isReconnecting, TimeSpan vpnConnectionDuration)
            : base(connection, state, isReconnecting, vpnConnectionDuration)
        {
        }
    }
}
