using System;
using System.Net.Sockets;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Constants;
using BrareVan.Liberation.Network.FirewallV2.Engine.Filter;
using BrareVan.Liberation.Network.FirewallV2.Models;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;
using static Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_FLAGS;

namespace BrareVan.Liberation.Network.FirewallV2.Components;

internal static class LocalhostPermissions
{
    private static string[] LoopbackMaskV4
    {
        get
        {
            return new[] { "127.0.0.0/8" };
        }
    }

    /// <summary>
    /// The /128 prefix fixes all 128 bits, so this matches exactly one address, the IPv6 loopback
    /// ::1.
    /// </summary>
    private static string[] LoopbackMaskV6
    {
        get
        {
            return new[] { "::1/128" };
        }
    }

    /// <summary>
    /// Queues four filters in a fixed order: outbound IPv4, outbound IPv6, inbound IPv4, inbound
    /// IPv6. All four share the rule's name and description and differ only by key. It uses the
    /// NonPersistent keys, so these filters can exist alongside the persistent and boot-time ones
    /// without a key clash.
    /// </summary>
    public static WfpTransactionValue EnableTransientLocalhostPermissions(this WfpTransactionValue transaction,
                                                                          WfpRuleDefinition ruleDefinition)
    {
        // No flag is set, so these filters are neither persistent nor boot-time.
        var filterFlags = FWPM_FILTER_FLAG_NONE;

        return transaction
               .AddFirewallPermissionToRemoteOutboundV4(ruleDefinition,
                                                        LocalhostPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V4,
                                                        filterFlags)
               .AddFirewallPermissionToRemoteOutboundV6(ruleDefinition,
                                                        LocalhostPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V6,
                                                        filterFlags)
               .AddFirewallPermissionToRemoteInboundV4(ruleDefinition,
                                                       LocalhostPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4,
                                                       filterFlags)
               .AddFirewallPermissionToRemoteInboundV6(ruleDefinition,
                                                       LocalhostPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6,
                                                       filterFlags);
    }

    /// <summary>
    /// Queues eight filters, which are the same four direction and family pairs added twice with
    /// different flags and keys. The first chain's result is discarded on purpose, because each
    /// helper hands back the transaction it was given, and the second chain carries it on.
    /// </summary>
    public static WfpTransactionValue EnablePersistentLocalhostPermissions(
        this WfpTransactionValue wfpTransaction,
        WfpRuleDefinition ruleDefinition)
    {
        // The persistent flag asks WFP to keep these filters across restarts of the filtering
        // engine and reboots.
        var filterFlags = FWPM_FILTER_FLAG_PERSISTENT;

        wfpTransaction
            .AddFirewallPermissionToRemoteOutboundV4(ruleDefinition,
                                                     LocalhostPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V4,
                                                     filterFlags)
            .AddFirewallPermissionToRemoteOutboundV6(ruleDefinition,
                                                     LocalhostPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V6,
                                                     filterFlags)
            .AddFirewallPermissionToRemoteInboundV4(ruleDefinition,
                                                    LocalhostPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V4,
                                                    filterFlags)
            .AddFirewallPermissionToRemoteInboundV6(ruleDefinition,
                                                    LocalhostPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V6,
                                                    filterFlags);

        // The variable is reassigned, not OR-combined, so each filter carries exactly one of the
        // two flags. The boot-time filters use their own BootTime keys, so they never collide with
        // the persistent ones.
        filterFlags = FWPM_FILTER_FLAG_BOOTTIME;

        return wfpTransaction.     
               AddFirewallPermissionToRemoteOutboundV4(ruleDefinition,
                                                       LocalhostPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V4,
                                                       filterFlags)
               .AddFirewallPermissionToRemoteOutboundV6(ruleDefinition,
                                                        LocalhostPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V6,
                                                        filterFlags)
               .AddFirewallPermissionToRemoteInboundV4(ruleDefinition,
                                                       LocalhostPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V4,
                                                       filterFlags)
               .AddFirewallPermissionToRemoteInboundV6(ruleDefinition,
                                                       LocalhostPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V6,
                                                       filterFlags);
    }

    /// <summary>
    /// Deletes all twelve keys (non-persistent, persistent and boot-time) in one go, so it undoes
    /// either enable method. What happens when a key was never added depends on
    /// DeleteFirewallPermission.
    /// </summary>
    public static WfpTransactionValue RemoveLocalhostPermissions(this WfpTransactionValue wfpTransaction)
    {
        wfpTransaction.DeleteFirewallPermission(LocalhostPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V4)
                      .DeleteFirewallPermission(LocalhostPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V6)
                      .DeleteFirewallPermission(LocalhostPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4)
                      .DeleteFirewallPermission(LocalhostPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6);

        wfpTransaction.DeleteFirewallPermission(LocalhostPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V4)
                      .DeleteFirewallPermission(LocalhostPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V6)
                      .DeleteFirewallPermission(LocalhostPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V4)
                      .DeleteFirewallPermission(LocalhostPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V6);

        wfpTransaction.DeleteFirewallPermission(LocalhostPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V4)
                      .DeleteFirewallPermission(LocalhostPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V6)
                      .DeleteFirewallPermission(LocalhostPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V4)
                      .DeleteFirewallPermission(LocalhostPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V6);

        return wfpTransaction;
    }

    /// <summary>
    /// Builds the identifier from the rule's name and description plus the given key, then adds an
    /// inbound IPv4 permit filter with LoopbackMaskV4 as the address list. The remaining positional
    /// arguments are passed as fixed values.
    /// </summary>
    private static WfpTransactionValue AddFirewallPermissionToRemoteInboundV4(this WfpTransactionValue wfpTransaction,
                                                                              WfpRuleDefinition ruleDefinition,
                                                                              Guid filterKey,
                                                                              FWPM_FILTER_FLAGS flags)
    {
        var ruleIdentifier = new WfpRuleIdentifier(ruleDefinition.Name, ruleDefinition.Description, filterKey);

        return wfpTransaction.AddFirewallPermissionInboundV4(ruleIdentifier,
                                                             flags,
                                                             true,
                                                             null,
                                                             null,
                                                             LoopbackMaskV4,
                                                             null);
    }

    /// <summary>
    /// Same as the IPv4 inbound helper, but it calls the IPv6 inbound adder and passes
    /// LoopbackMaskV6, so only ::1 matches.
    /// </summary>
    private static WfpTransactionValue AddFirewallPermissionToRemoteInboundV6(this WfpTransactionValue wfpTransaction,
                                                                              WfpRuleDefinition ruleDefinition,
                                                                              Guid filterKey,
                                                                              FWPM_FILTER_FLAGS flags)
    {
        var ruleIdentifier = new WfpRuleIdentifier(ruleDefinition.Name, ruleDefinition.Description, filterKey);

        return wfpTransaction.AddFirewallPermissionInboundV6(ruleIdentifier,
                                                             flags,
                                                             true,
                                                             null,
                                                             null,
                                                             LoopbackMaskV6,
                                                             null);
    }

    /// <summary>
    /// Outbound IPv4 form. It is called with the ALE_AUTH_CONNECT_V4 keys and LoopbackMaskV4.
    /// </summary>
    private static WfpTransactionValue AddFirewallPermissionToRemoteOutboundV4(
        this WfpTransactionValue wfpTransaction,
        WfpRuleDefinition ruleDefinition,
        Guid filterKey,
        FWPM_FILTER_FLAGS flags)
    {
        var ruleIdentifier = new WfpRuleIdentifier(ruleDefinition.Name, ruleDefinition.Description, filterKey);

        return wfpTransaction.AddFirewallPermissionOutboundV4(ruleIdentifier,
                                                              flags,
                                                              true,
                                                              null,
                                                              null,
                                                              LoopbackMaskV4,
                                                              null);
    }

    /// <summary>
    /// Outbound IPv6 form. It pairs the ALE_AUTH_CONNECT_V6 keys with LoopbackMaskV6.
    /// </summary>
    private static WfpTransactionValue AddFirewallPermissionToRemoteOutboundV6(
        this WfpTransactionValue wfpTransaction,
        WfpRuleDefinition ruleDefinition,
        Guid filterKey,
        FWPM_FILTER_FLAGS flags)
    {
        var ruleIdentifier = new WfpRuleIdentifier(ruleDefinition.Name, ruleDefinition.Description, filterKey);

        return wfpTransaction.AddFirewallPermissionOutboundV6(ruleIdentifier,
                                                              flags,
                                                              true,
                                                              null,
                                                              null,
                                                              LoopbackMaskV6,
                                                              null);
    }
}
