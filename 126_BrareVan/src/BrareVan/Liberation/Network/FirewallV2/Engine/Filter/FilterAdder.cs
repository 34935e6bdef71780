/*
 * Adds WFP filters inside an open engine transaction. The overloads named by direction and IP
 * version fix isOutbound and isIpV6. The private AddFirewallPermission turns protocols, local and
 * remote rules and executables into one condition array, picks the layer through LayerGuids and
 * hands everything to InternalAddFirewallPermission. The EngineTransaction methods do the same for
 * a prebuilt condition array, a loopback flag condition or adapter LUIDs. Every path catches
 * WFPException, attaches a parameter dump to AdditionalContent and rethrows it. The
 * WfpTransactionValue extensions return the same transaction so adds and deletes can be chained.
 */
using System;
using System.Linq;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.FirewallV2.Engine.Conditions;
using BrareVan.Liberation.Network.FirewallV2.Engine.SubLayers;
using BrareVan.Liberation.Network.FirewallV2.Models;
using BrareVan.Liberation.Network.Native;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.FirewallV2.Engine.Filter;

internal static partial class FilterAdder
{
    //Inbound v4
    public static WfpTransactionValue AddFirewallPermissionInboundV4(
        this WfpTransactionValue transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[] protocols,
        string[] processExecutables)
    {
        // A positional call with a protocol array and a string array binds to this overload, so
        // the strings are taken as executables. In the longer overload that same position is
        // localRules.
        return AddFirewallPermission(transaction,
                                     ruleId,
                                     flags,
                                     permit,
                                     false,
                                     false,
                                     protocols,
                                     null,
                                     null,
                                     processExecutables);
    }

    public static WfpTransactionValue AddFirewallPermissionInboundV4(
        this WfpTransactionValue transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[]? protocols = null,
        string[]? localRules = null,
        string[]? remoteRules = null,
        string[]? processExecutables = null)
    {
        // Any list may be null; a null list adds no conditions and so does not narrow the filter.
        // Both V4 inbound overloads pass isOutbound false and isIpV6 false.
        return AddFirewallPermission(transaction,
                                     ruleId,
                                     flags,
                                     permit,
                                     false,
                                     false,
                                     protocols,
                                     localRules,
                                     remoteRules,
                                     processExecutables);
    }

    //Inbound v6
    public static WfpTransactionValue AddFirewallPermissionInboundV6(
        this WfpTransactionValue transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[] protocols,
        string[] processExecutables)
    {
        // Same as the V4 form except that isIpV6 is true. That selects the IPv6 inbound layer and
        // makes rule strings parse as IPv6 subnets.
        return AddFirewallPermission(transaction,
                                     ruleId,
                                     flags,
                                     permit,
                                     false,
                                     true,
                                     protocols,
                                     null,
                                     null,
                                     processExecutables);
    }

    public static WfpTransactionValue AddFirewallPermissionInboundV6(
        this WfpTransactionValue transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[]? protocols = null,
        string[]? localRules = null,
        string[]? remoteRules = null,
        string[]? processExecutables = null)
    {
        // Inbound IPv6 with optional local and remote port or subnet rules.
        return AddFirewallPermission(transaction,
                                     ruleId,
                                     flags,
                                     permit,
                                     false,
                                     true,
                                     protocols,
                                     localRules,
                                     remoteRules,
                                     processExecutables);
    }

    //Outbound v4
    public static WfpTransactionValue AddFirewallPermissionOutboundV4(
        this WfpTransactionValue transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[] protocols,
        string[] processExecutables)
    {
        // isOutbound true and isIpV6 false select the IPv4 outbound layer.
        return AddFirewallPermission(transaction,
                                     ruleId,
                                     flags,
                                     permit,
                                     true,
                                     false,
                                     protocols,
                                     null,
                                     null,
                                     processExecutables);
    }

    public static WfpTransactionValue AddFirewallPermissionOutboundV4(
        this WfpTransactionValue transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[]? protocols = null,
        string[]? localRules = null,
        string[]? remoteRules = null,
        string[]? processExecutables = null)
    {
        // Outbound IPv4 with optional local and remote port or subnet rules.
        return AddFirewallPermission(transaction,
                                     ruleId,
                                     flags,
                                     permit,
                                     true,
                                     false,
                                     protocols,
                                     localRules,
                                     remoteRules,
                                     processExecutables);
    }

    //Outbound v6
    public static WfpTransactionValue AddFirewallPermissionOutboundV6(
        this WfpTransactionValue transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[] protocols,
        string[] processExecutables)
    {
        // Outbound IPv6: both flags are true.
        return AddFirewallPermission(transaction,
                                     ruleId,
                                     flags,
                                     permit,
                                     true,
                                     true,
                                     protocols,
                                     null,
                                     null,
                                     processExecutables);
    }

    public static WfpTransactionValue AddFirewallPermissionOutboundV6(
        this WfpTransactionValue transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        byte[]? protocols = null,
        string[]? localRules = null,
        string[]? remoteRules = null,
        string[]? processExecutables = null)
    {
        // Outbound IPv6 with optional local and remote port or subnet rules.
        return AddFirewallPermission(transaction,
                                     ruleId,
                                     flags,
                                     permit,
                                     true,
                                     true,
                                     protocols,
                                     localRules,
                                     remoteRules,
                                     processExecutables);
    }

    private static WfpTransactionValue AddFirewallPermission(
        this WfpTransactionValue transaction,
        IWfpRuleIdentifier ruleId,
        FWPM_FILTER_FLAGS flags,
        bool permit,
        bool isOutbound,
        bool isIpV6,
        byte[]? protocols,
        string[]? localRules = null,
        string[]? remoteRules = null,
        string[]? processExecutables = null)
    {
        // permit false always means block; no other action is produced here.
        var actionType = permit ? FWP_ACTION_TYPE.FWP_ACTION_PERMIT : FWP_ACTION_TYPE.FWP_ACTION_BLOCK;
        // The layer depends only on direction and IP version, and the layer decides whether
        // original-app-ID conditions are added for executables.
        var layerKey = LayerGuids.GetLayerGuid(isOutbound, isIpV6);
        var addOriginalAppIdCondition = LayerGuids.SupportsOriginalAppId(layerKey);

        // Conditions are ordered protocol, local, remote, executables. WFP ORs conditions on the
        // same field and ANDs different fields, so protocols {a, b} with remote rule "443" match
        // (protocol a or b) and remote port 443. A local list mixing ports and subnets gives a
        // port group and an address group that must both match.
        var conditions = FilteringConditions.CreateConditionsProtocol(protocols)
                                            .Concat(FilteringConditions.CreateConditionsPortOrSubnet(isIpV6,
                                                                                                     false,
                                                                                                     localRules))
                                            .Concat(FilteringConditions.CreateConditionsPortOrSubnet(isIpV6,
                                                                                                     true,
                                                                                                     remoteRules))
                                            .Concat(FilteringConditions.CreateConditionsExecutable(processExecutables, addOriginalAppIdCondition))
                                            .ToArray();

        // ToArray above already ran the lazy builders, so an exception from building conditions,
        // such as an unparsable rule string, leaves before this try and carries no dump.
        try
        {
            // Engine handle and engine options both come from the transaction value.
            InternalAddFirewallPermission(transaction.Transaction.EngineHandle,
                                          ruleId,
                                          transaction.EngineOptions,
                                          flags,
                                          actionType,
                                          layerKey,
                                          conditions);
        }
        catch (WFPException ex)
        {
            // Null inputs become empty arrays, so the dump always receives non-null lists.
            ex.AdditionalContent = FilterParametersDump.DumpParameters(ruleId,
                                                                       flags,
                                                                       permit,
                                                                       isOutbound,
                                                                       isIpV6,
                                                                       protocols ?? Array.Empty<byte>(),
                                                                       localRules ?? Array.Empty<string>(),
                                                                       remoteRules ?? Array.Empty<string>(),
                                                                       processExecutables ?? Array.Empty<string>());
            // A bare throw keeps the original stack trace, and the exception now carries the dump.
            throw;
        }

        // Returning the same value lets callers chain further adds or deletes.
        return transaction;
    }

    /// <summary>
    /// For callers that have already built the condition array and chosen the action. Conditions
    /// and engine options pass through unchanged.
    /// </summary>
    public static void AddFirewallPermission(this EngineTransaction transaction,
                                             IWfpRuleIdentifier ruleId,
                                             FilterEngineOptions engineOptions,
                                             FWPM_FILTER_FLAGS flags,
                                             FWP_ACTION_TYPE actionType,
                                             Guid layerKey,
                                             WfpFilterCondition[] conditions)
    {
        try
        {
            InternalAddFirewallPermission(transaction.EngineHandle,
                                          ruleId,
                                          engineOptions,
                                          flags,
                                          actionType,
                                          layerKey,
                                          conditions);
        }
        catch (WFPException ex)
        {
            // Only the rule id, flags and true are dumped, because this method knows no direction,
            // IP version or rule lists.
            ex.AdditionalContent = FilterParametersDump.DumpParameters(ruleId,
                                                                       flags,
                                                                       true);
            throw;
        }
    }

    /// <summary>
    /// Permits all traffic flagged as loopback at the layer for the given direction and IP version,
    /// using a single flags condition.
    /// </summary>
    public static void AddLoopbackPermitFilter(EngineTransaction transaction,
                                               IWfpRuleIdentifier ruleId,
                                               FilterEngineOptions engineOptions,
                                               FWPM_FILTER_FLAGS flags,
                                               bool isOutbound,
                                               bool isIpV6)
    {
        var layerKey = LayerGuids.GetLayerGuid(isOutbound, isIpV6);
        var conditions = new[]
        {
            FilteringConditionMapping.CreateLoopbackCondition()
        };

        try
        {
            InternalAddFirewallPermission(transaction.EngineHandle,
                                          ruleId,
                                          engineOptions,
                                          flags,
                                          FWP_ACTION_TYPE.FWP_ACTION_PERMIT,
                                          layerKey,
                                          conditions);
        }
        catch (WFPException ex)
        {
            // The dump records direction and IP version but no conditions.
            ex.AdditionalContent = FilterParametersDump.DumpParameters(ruleId,
                                                                       flags,
                                                                       true,
                                                                       isOutbound,
                                                                       isIpV6);
            throw;
        }
    }

    /// <summary>
    /// Each LUID becomes a local-interface condition; sharing one field, they are ORed, so traffic
    /// on any listed adapter is permitted. With an empty or null array no condition is added, and a
    /// WFP filter with no conditions matches all traffic at its layer.
    /// </summary>
    public static void AddAdapterLuidPermitFilter(EngineTransaction transaction,
                                                  IWfpRuleIdentifier ruleId,
                                                  FilterEngineOptions engineOptions,
                                                  FWPM_FILTER_FLAGS flags,
                                                  bool isOutbound,
                                                  bool isIpV6,
                                                  ulong[] adapterLuids)
    {
        var layerKey = LayerGuids.GetLayerGuid(isOutbound, isIpV6);
        var conditions = FilteringConditions.CreateConditionsAdapterLuid(adapterLuids).ToArray();

        try
        {
            InternalAddFirewallPermission(transaction.EngineHandle,
                                          ruleId,
                                          engineOptions,
                                          flags,
                                          FWP_ACTION_TYPE.FWP_ACTION_PERMIT,
                                          layerKey,
                                          conditions);
        }
        catch (WFPException ex)
        {
            // Adapter LUIDs are not included in the dump.
            ex.AdditionalContent = FilterParametersDump.DumpParameters(ruleId,
                                                                       flags,
                                                                       true,
                                                                       isOutbound,
                                                                       isIpV6);
            throw;
        }
    }
}
