/*
 * Removes the rule groups that the enable chains add, in a fixed order: the base block first, then
 * local network permissions, remote IP permissions, the VPN adapter unblock and process
 * permissions. Each step takes and returns the transaction value so the calls chain.
 */
using BrareVan.Liberation.Network.FirewallV2.Components;
using BrareVan.Liberation.Network.FirewallV2.Models;

namespace BrareVan.Liberation.Network.FirewallV2.Transaction;
internal static class DisableTransaction
{
    internal static WfpTransactionValue ExecuteDisableTransaction(this WfpTransactionValue transaction)
    {
        return transaction
            .RemoveBaseBlock()
            .RemoveLocalNetworkPermissions()
            .RemoveRemoteIpPermissions()
            .RemoveVpnAdapterUnblock()
            .RemoveProcessPermissions();
    }

    /// <summary>
    /// Removes loopback, localhost and LAN permissions as one step, matching the grouping on the
    /// enable side.
    /// </summary>
    private static WfpTransactionValue RemoveLocalNetworkPermissions(this WfpTransactionValue transaction)
    {
        return transaction
            .RemoveLoopbackPermissions()
            .RemoveLocalhostPermissions()
            .RemoveLanPermissions();
    }
}
