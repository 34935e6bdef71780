/*
 * Builds the full rule set inside one transaction as a chain of extension calls, each taking and
 * returning the transaction value. A persistent chain and a transient chain add the base block,
 * local network permissions, remote IP permissions, adapter unblocks and process permissions in
 * the same order. They differ only in the base block, local network and process steps; the remote
 * IP and adapter steps are shared. Empty IP or LUID arrays skip their step entirely.
 */
using BrareVan.Liberation.Network.FirewallV2.Components;
using BrareVan.Liberation.Network.FirewallV2.Models;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace BrareVan.Liberation.Network.FirewallV2.Transaction;
internal static class EnableTransactionRules
{
    /// <summary>
    /// Used by the persistent apply path. It adds the base block first and the permission groups
    /// after it.
    /// </summary>
    internal static WfpTransactionValue EnablePersistentTransactionRules(
        this WfpTransactionValue transaction,
        WfpRuleDefinition ruleDefinition,
        string[] whitelistedAppsExecutables,
        ulong[] whitelistedInterfaceLuids,
        IPAddress[] whitelistedIps,
        bool allowIncomingConnections)
    {
        return transaction
                .EnablePersistentBaseBlock(ruleDefinition, allowIncomingConnections)
                .EnablePersistentLocalNetworkPermissions(ruleDefinition)
                .EnableSpecificRemoteIps(ruleDefinition, whitelistedIps)
                .EnableSpecificAdapters(ruleDefinition, whitelistedInterfaceLuids)
                .EnablePersistentProcessPermissions(ruleDefinition, whitelistedAppsExecutables);
    }

    private static WfpTransactionValue EnablePersistentLocalNetworkPermissions(this WfpTransactionValue transaction, WfpRuleDefinition ruleDefinition)
    {
        return transaction
            .EnablePersistentLoopbackPermissions(ruleDefinition)
            .EnablePersistentLocalhostPermissions(ruleDefinition)
            .EnablePersistentLanPermissions(ruleDefinition);
    }

    /// <summary>
    /// Used by both non-persistent Apply overloads. The step order matches the persistent chain,
    /// and allowIncomingConnections reaches only the base block step.
    /// </summary>
    internal static WfpTransactionValue EnableTransient(
        this WfpTransactionValue transaction,
        WfpRuleDefinition ruleDefinition,
        string[] whitelistedAppsExecutables,
        ulong[] whitelistedInterfaceLuids,
        IPAddress[] whitelistedIps,
        bool allowIncomingConnections)
    {
        return transaction
                .EnableTransientBaseBlock(ruleDefinition, allowIncomingConnections)
                .EnableTransientLocalNetworkPermissions(ruleDefinition)
                .EnableSpecificRemoteIps(ruleDefinition, whitelistedIps)
                .EnableSpecificAdapters(ruleDefinition, whitelistedInterfaceLuids)
                .EnableTransientProcessPermissions(ruleDefinition, whitelistedAppsExecutables);
    }

    private static WfpTransactionValue EnableSpecificRemoteIps(
        this WfpTransactionValue transaction,
        WfpRuleDefinition ruleDefinition,
        IPAddress[] whitelistedIps)
    {
        // Array length is never negative, so this tests for an empty array, and no remote IP
        // permissions are added.
        if (whitelistedIps.Length <= 0)
        {
            return transaction;
        }

        var ipv4Addresses = whitelistedIps
            .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
            .ToArray();

        var ipv6Addresses = whitelistedIps
            .Where(a => a.AddressFamily == AddressFamily.InterNetworkV6)
            .ToArray();

        return transaction.EnableRemoteIpPermissions(ruleDefinition, ipv4Addresses, ipv6Addresses);
    }

    private static WfpTransactionValue EnableSpecificAdapters(
        this WfpTransactionValue transaction,
        WfpRuleDefinition ruleDefinition,
        ulong[] adapterLuids)
    {
        // With no LUIDs, no adapter unblock is added; otherwise every LUID goes to
        // EnableVpnAdapterUnblock in one call.
        if (adapterLuids.Length == 0)
        {
            return transaction;
        }

        return transaction.EnableVpnAdapterUnblock(ruleDefinition, adapterLuids);
    }

    /// <summary>
    /// Transient counterpart of the persistent local network group: loopback, then localhost, then
    /// LAN.
    /// </summary>
    private static WfpTransactionValue EnableTransientLocalNetworkPermissions(this WfpTransactionValue transaction, WfpRuleDefinition ruleDefinition)
    {
        return transaction
                .EnableTransientLoopbackPermissions(ruleDefinition)
                .EnableTransientLocalhostPermissions(ruleDefinition)
                .EnableTransientLanPermissions(ruleDefinition);
    }
}
