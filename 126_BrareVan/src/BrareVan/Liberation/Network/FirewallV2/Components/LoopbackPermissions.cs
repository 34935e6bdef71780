/*
 * Adds and removes Windows Filtering Platform permit filters for loopback traffic, with the
 * matching itself done by FilterAdder.AddLoopbackPermitFilter and not by an address list. Each
 * public method runs every combination of direction (connect or receive/accept) and IP family
 * through one private helper. The helper unwraps the WfpTransactionValue into its raw transaction
 * and engine options and then returns the wrapper unchanged, so calls chain. Transient setup adds
 * four filters and persistent setup adds eight. Removal deletes all twelve GUID keys from
 * LoopbackPermissionsGuids.
 */
using System;
using System.Net.Sockets;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Constants;
using BrareVan.Liberation.Network.FirewallV2.Engine.Filter;
using BrareVan.Liberation.Network.FirewallV2.Models;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;
using static Windows.Win32.NetworkManagement.WindowsFilteringPlatform.FWPM_FILTER_FLAGS;

namespace BrareVan.Liberation.Network.FirewallV2.Components;

internal static class LoopbackPermissions
{
    /// <summary>
    /// Adds the four direction and family pairs twice: first with the persistent flag, then with
    /// the boot-time flag. The Boolean pair for each call is (isOutbound, isIpV6), so the connect
    /// keys pass true and the receive/accept keys pass false, and the V6 keys pass true for the
    /// second value.
    /// </summary>
    public static WfpTransactionValue EnablePersistentLoopbackPermissions(this WfpTransactionValue transaction,
                                                                          WfpRuleDefinition ruleDefinition)
    {
        // With the persistent flag, WFP keeps these filters across restarts of the filtering
        // engine and reboots.
        var filterFlags = FWPM_FILTER_FLAG_PERSISTENT;

        // The result of this chain is discarded because AddLoopbackPermitFilter returns the same
        // wrapper it receives, so the next chain keeps building on it.
        transaction
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V4,
                                        filterFlags,
                                        true,
                                        false)
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V6,
                                        filterFlags,
                                        true,
                                        true)
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V4,
                                        filterFlags,
                                        false,
                                        false)
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V6,
                                        filterFlags,
                                        false,
                                        true);

        // The variable is overwritten, not combined, so each boot-time filter carries only
        // FWPM_FILTER_FLAG_BOOTTIME, under its own BootTime key.
        filterFlags = FWPM_FILTER_FLAG_BOOTTIME;

        return transaction
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V4,
                                        filterFlags,
                                        true,
                                        false)
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V6,
                                        filterFlags,
                                        true,
                                        true)
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V4,
                                        filterFlags,
                                        false,
                                        false)
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V6,
                                        filterFlags,
                                        false,
                                        true);
    }

    /// <summary>
    /// Adds the same four direction and family pairs as the persistent method, with no flags and
    /// under the NonPersistent keys. The transient and persistent sets therefore never share a key
    /// and can both be present.
    /// </summary>
    public static WfpTransactionValue EnableTransientLoopbackPermissions(this WfpTransactionValue transaction,
                                                                         WfpRuleDefinition ruleDefinition)
    {
        var filterFlags = FWPM_FILTER_FLAG_NONE;

        return transaction
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V4,
                                        filterFlags,
                                        true,
                                        false)
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V6,
                                        filterFlags,
                                        true,
                                        true)
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4,
                                        filterFlags,
                                        false,
                                        false)
               .AddLoopbackPermitFilter(ruleDefinition,
                                        LoopbackPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6,
                                        filterFlags,
                                        false,
                                        true);
    }

    /// <summary>
    /// Deletes every key this class can create (four non-persistent, four persistent, four
    /// boot-time), so a single call undoes either enable method. The result for keys that were
    /// never added depends on DeleteFirewallPermission.
    /// </summary>
    public static WfpTransactionValue RemoveLoopbackPermissions(this WfpTransactionValue transaction)
    {
        return transaction.DeleteFirewallPermission(LoopbackPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V4)
                      .DeleteFirewallPermission(LoopbackPermissionsGuids.NonPersistent.ALE_AUTH_CONNECT_V6)
                      .DeleteFirewallPermission(LoopbackPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4)
                      .DeleteFirewallPermission(LoopbackPermissionsGuids.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6)

                      .DeleteFirewallPermission(LoopbackPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V4)
                      .DeleteFirewallPermission(LoopbackPermissionsGuids.Persistent.ALE_AUTH_CONNECT_V6)
                      .DeleteFirewallPermission(LoopbackPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V4)
                      .DeleteFirewallPermission(LoopbackPermissionsGuids.Persistent.ALE_AUTH_RECV_ACCEPT_V6)

                      .DeleteFirewallPermission(LoopbackPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V4)
                      .DeleteFirewallPermission(LoopbackPermissionsGuids.BootTime.ALE_AUTH_CONNECT_V6)
                      .DeleteFirewallPermission(LoopbackPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V4)
                      .DeleteFirewallPermission(LoopbackPermissionsGuids.BootTime.ALE_AUTH_RECV_ACCEPT_V6);
    }

    /// <summary>
    /// Shared by every enable path. The rule's name and description become the display text of each
    /// filter, and filterKey is what makes each filter unique and removable later.
    /// </summary>
    private static WfpTransactionValue AddLoopbackPermitFilter(this WfpTransactionValue       transaction,
                                                               WfpRuleDefinition ruleDefinition,
                                                               Guid                                   filterKey,
                                                               FWPM_FILTER_FLAGS                      flags,
                                                               bool                                   isOutbound,
                                                               bool                                   isIpV6)
    {
        var ruleIdentifier = new WfpRuleIdentifier(ruleDefinition.Name,
                                                   ruleDefinition.Description,
                                                   filterKey);

        // Hands the raw transaction and the wrapper's engine options to FilterAdder. Direction and
        // family are passed only as the two Booleans, and no address list is given.
        FilterAdder.AddLoopbackPermitFilter(transaction.Transaction,
                                            ruleIdentifier,
                                            transaction.EngineOptions,
                                            flags,
                                            isOutbound,
                                            isIpV6);

        // Returns the same wrapper it received, which is what lets the public methods chain calls
        // and drop intermediate results.
        return transaction;
    }
}
