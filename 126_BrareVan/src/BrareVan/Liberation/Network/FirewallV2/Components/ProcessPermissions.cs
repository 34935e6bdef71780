/*
 * Adds and removes WFP permit filters that let the listed executables make outbound connections
 * and accept inbound ones, over both IPv4 and IPv6. Each public method extends WfpTransactionValue
 * and returns it, so calls chain. Every filter is built by one of four private helpers, which pair
 * the rule's name and description with a fixed key from ProcessBasedPermissionsGuids. Because the
 * keys are fixed, RemoveProcessPermissions can delete the filters later by key alone, without the
 * rule definition or the executable list.
 */
using System;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Constants;
using BrareVan.Liberation.Network.FirewallV2.Engine.Filter;
using BrareVan.Liberation.Network.FirewallV2.Models;

namespace BrareVan.Liberation.Network.FirewallV2.Components;

internal static class ProcessPermissions
{
    /// <summary>
    /// Adds four filters, outbound and inbound for IPv4 and IPv6, under the NonPersistent keys.
    /// With no flags, WFP does not keep them across a restart of the Base Filtering Engine. All
    /// four share the same name, description and executable list; only the key and the layer
    /// differ.
    /// </summary>
    public static WfpTransactionValue EnableTransientProcessPermissions(
        this WfpTransactionValue transaction,
        WfpRuleDefinition ruleDefinition,
        string[] processExecutables)
    {
        var flags = FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE;

        return transaction
            .AddProcessFilterOutboundV4(ruleDefinition, ProcessBasedPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V4, flags, processExecutables)
            .AddProcessFilterOutboundV6(ruleDefinition, ProcessBasedPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V6, flags, processExecutables)
            .AddProcessFilterInboundV4(ruleDefinition, ProcessBasedPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4, flags, processExecutables)
            .AddProcessFilterInboundV6(ruleDefinition, ProcessBasedPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6, flags, processExecutables);
    }

    /// <summary>
    /// Adds eight filters: the same four-layer set twice. The first set is flagged persistent and
    /// uses the Persistent keys; the second is flagged boot-time and uses the BootTime keys. In
    /// WFP, a persistent filter is restored when the Base Filtering Engine starts, and a boot-time
    /// filter is enforced during startup before that, so together they keep the permissions in
    /// effect across a reboot.
    /// </summary>
    public static WfpTransactionValue EnablePersistentProcessPermissions(
        this WfpTransactionValue transaction,
        WfpRuleDefinition ruleDefinition,
        string[] processExecutables)
    {
        var flags = FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_PERSISTENT;

        transaction
            .AddProcessFilterOutboundV4(ruleDefinition, ProcessBasedPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V4, flags, processExecutables)
            .AddProcessFilterOutboundV6(ruleDefinition, ProcessBasedPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V6, flags, processExecutables)
            .AddProcessFilterInboundV4(ruleDefinition, ProcessBasedPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V4, flags, processExecutables)
            .AddProcessFilterInboundV6(ruleDefinition, ProcessBasedPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V6, flags, processExecutables);

        // Reassigning flags switches the remaining four filters to boot-time. The keys switch to
        // the BootTime set at the same point, so each key is used with only one flag.
        flags = FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_BOOTTIME;

        return transaction
            .AddProcessFilterOutboundV4(ruleDefinition, ProcessBasedPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V4, flags, processExecutables)
            .AddProcessFilterOutboundV6(ruleDefinition, ProcessBasedPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V6, flags, processExecutables)
            .AddProcessFilterInboundV4(ruleDefinition, ProcessBasedPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V4, flags, processExecutables)
            .AddProcessFilterInboundV6(ruleDefinition, ProcessBasedPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V6, flags, processExecutables);
    }

    /// <summary>
    /// Deletes all twelve keys, NonPersistent, Persistent and BootTime, so it undoes either Enable
    /// method without knowing which one ran. It needs no executable list or rule definition because
    /// the filters are found by key alone.
    /// </summary>
    public static WfpTransactionValue RemoveProcessPermissions(this WfpTransactionValue wfpTransaction)
    {
        return wfpTransaction
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V4)
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V6)
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4)
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6)
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V4)
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V6)
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V4)
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V6)
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V4)
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V6)
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V4)
            .DeleteFirewallPermission(ProcessBasedPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V6);
    }

    /// <summary>
    /// Builds the rule identifier from the definition's name and description plus the given key,
    /// then requests an inbound IPv4 permit filter at that key. The three helpers below follow the
    /// same steps and differ only in the AddFirewallPermission method they call, which fixes the
    /// direction and IP version. Callers must pass a key meant for that same layer, as the public
    /// methods do with the RECV_ACCEPT_V4 keys.
    /// </summary>
    private static WfpTransactionValue AddProcessFilterInboundV4(
        this WfpTransactionValue wfpTransaction,
        WfpRuleDefinition ruleDefinition,
        Guid filterKey,
        FWPM_FILTER_FLAGS flags,
        string[] processExecutables)
    {
        var permitFilterData = new WfpRuleIdentifier(
            ruleDefinition.Name,
            ruleDefinition.Description,
            filterKey);

        // With protocols set to null, the processExecutables array is what the filter matches
        // on.
        return wfpTransaction.AddFirewallPermissionInboundV4(
            permitFilterData,
            flags,
            permit: true,
            protocols: null,
            processExecutables: processExecutables);
    }

    /// <summary>
    /// Same steps as the inbound IPv4 helper, but for IPv6 receive-accept; callers pair it with the
    /// ALE_AUTH_RECV_ACCEPT_V6 keys.
    /// </summary>
    private static WfpTransactionValue AddProcessFilterInboundV6(
        this WfpTransactionValue wfpTransaction,
        WfpRuleDefinition ruleDefinition,
        Guid filterKey,
        FWPM_FILTER_FLAGS flags,
        string[] processExecutables)
    {
        var permitFilterData = new WfpRuleIdentifier(
            ruleDefinition.Name,
            ruleDefinition.Description,
            filterKey);

        return wfpTransaction.AddFirewallPermissionInboundV6(
            permitFilterData,
            flags,
            permit: true,
            protocols: null,
            processExecutables: processExecutables);
    }

    /// <summary>
    /// Outbound IPv4 variant, which callers pair with the ALE_AUTH_CONNECT_V4 keys.
    /// </summary>
    private static WfpTransactionValue AddProcessFilterOutboundV4(
        this WfpTransactionValue wfpTransaction,
        WfpRuleDefinition ruleDefinition,
        Guid filterKey,
        FWPM_FILTER_FLAGS flags,
        string[] processExecutables)
    {
        var permitFilterData = new WfpRuleIdentifier(
            ruleDefinition.Name,
            ruleDefinition.Description,
            filterKey);

        return wfpTransaction.AddFirewallPermissionOutboundV4(
            permitFilterData,
            flags,
            permit: true,
            protocols: null,
            processExecutables: processExecutables);
    }

    /// <summary>
    /// Outbound IPv6 variant, which callers pair with the ALE_AUTH_CONNECT_V6 keys.
    /// </summary>
    private static WfpTransactionValue AddProcessFilterOutboundV6(
        this WfpTransactionValue wfpTransaction,
        WfpRuleDefinition ruleDefinition,
        Guid filterKey,
        FWPM_FILTER_FLAGS flags,
        string[] processExecutables)
    {
        var permitFilterData = new WfpRuleIdentifier(
            ruleDefinition.Name,
            ruleDefinition.Description,
            filterKey);

        return wfpTransaction.AddFirewallPermissionOutboundV6(
            permitFilterData,
            flags,
            permit: true,
            protocols: null,
            processExecutables: processExecutables);
    }
}
