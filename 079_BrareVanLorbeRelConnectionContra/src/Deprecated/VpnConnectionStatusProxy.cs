/*
 * Obsolete status arguments that pass a connection, state, reconnect flag and duration unchanged
 * to the shared base.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Deprecated;

[Obsolete("7.12 and earlier.")]
public class VpnConnectionStatusProxy : AbstractVpnArgsProxy
{
    /// <summary>
    /// The base receives null as the provider version.
    /// </summary>
    public VpnConnectionStatusProxy(
        VpnConnectionProxy connection,
        VpnStateProxy state,
        bool isReconnecting,
        TimeSpan vpnConnectionDuration)
        : base(connection, state, isReconnecting, vpnConnectionDuration, null)
    {
    }
}
