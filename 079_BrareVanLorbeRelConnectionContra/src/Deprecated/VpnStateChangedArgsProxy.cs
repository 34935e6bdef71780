/*
 * Obsolete state-change arguments that also carry a provider version, passing every value
 * unchanged to the shared base.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Deprecated;

[Obsolete("7.12 and earlier.")]
public class VpnStateChangedArgsProxy : AbstractVpnArgsProxy
{
    /// <summary>
    /// Takes state first but passes connection first, matching the base's parameter order.
    /// </summary>
    public VpnStateChangedArgsProxy(
        VpnStateProxy state,
        bool isReconnecting,
        VpnConnectionProxy connection,
        TimeSpan vpnConnectionDuration,
        string vpnProviderVersion)
        : base(connection, state, isReconnecting, vpnConnectionDuration, vpnProviderVersion)
    {
    }
}
