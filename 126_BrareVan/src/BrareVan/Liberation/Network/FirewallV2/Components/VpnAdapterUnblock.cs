/*
 * Adds and removes WFP permit filters for traffic on the adapters named by their LUIDs, in both
 * directions and for IPv4 and IPv6, under fixed keys from VpnAdapterUnblockGuids. Unlike the
 * process permissions, only non-persistent filters are created here, so removal deletes just those
 * four keys.
 */
using System;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Constants;
using BrareVan.Liberation.Network.FirewallV2.Engine.Filter;
using BrareVan.Liberation.Network.FirewallV2.Models;

namespace BrareVan.Liberation.Network.FirewallV2.Components;

internal static class VpnAdapterUnblock
{
    public static WfpTransactionValue EnableVpnAdapterUnblock(
        this WfpTransactionValue transaction,
        WfpRuleDefinition ruleDefinition,
        ulong[] adapterLuids)
    {
        // An empty LUID list adds no filters and returns the transaction unchanged. A null array
        // throws at this check.
        if (adapterLuids.Length == 0)
        {
            return transaction;
        }

        var flags = FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE;

        // isOutbound true goes with the CONNECT keys and false with the RECV_ACCEPT keys, and
        // isIpV6 matches the V4 or V6 suffix, so each key names the layer its filter is actually
        // on.
        return transaction
            .AddAdapterLuidPermitFilter(ruleDefinition, VpnAdapterUnblockGuids.NonPersistent.ALE_AUTH_CONNECT_V4, flags, isOutbound: true, isIpV6: false, adapterLuids)
            .AddAdapterLuidPermitFilter(ruleDefinition, VpnAdapterUnblockGuids.NonPersistent.ALE_AUTH_CONNECT_V6, flags, isOutbound: true, isIpV6: true, adapterLuids)
            .AddAdapterLuidPermitFilter(ruleDefinition, VpnAdapterUnblockGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4, flags, isOutbound: false, isIpV6: false, adapterLuids)
            .AddAdapterLuidPermitFilter(ruleDefinition, VpnAdapterUnblockGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6, flags, isOutbound: false, isIpV6: true, adapterLuids);
    }

    public static WfpTransactionValue RemoveVpnAdapterUnblock(this WfpTransactionValue transaction)
    {
        return transaction
            .DeleteFirewallPermission(VpnAdapterUnblockGuids.NonPersistent.ALE_AUTH_CONNECT_V4)
            .DeleteFirewallPermission(VpnAdapterUnblockGuids.NonPersistent.ALE_AUTH_CONNECT_V6)
            .DeleteFirewallPermission(VpnAdapterUnblockGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4)
            .DeleteFirewallPermission(VpnAdapterUnblockGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6);
    }

    /// <summary>
    /// Passes the wrapper's underlying transaction and engine options to FilterAdder, then returns
    /// the same wrapper so calls can keep chaining.
    /// </summary>
    private static WfpTransactionValue AddAdapterLuidPermitFilter(
        this WfpTransactionValue transaction,
        WfpRuleDefinition ruleDefinition,
        Guid filterKey,
        FWPM_FILTER_FLAGS flags,
        bool isOutbound,
        bool isIpV6,
        ulong[] adapterLuids)
    {
        var wfpRuleIdentifier = new WfpRuleIdentifier(
            ruleDefinition.Name,
            ruleDefinition.Description,
            filterKey);

        FilterAdder.AddAdapterLuidPermitFilter(
            transaction.Transaction,
            wfpRuleIdentifier,
            transaction.EngineOptions,
            flags,
            isOutbound,
            isIpV6,
            adapterLuids);

        return transaction;
    }
}
