/*
 * Adds and removes WFP permit filters that let the listed executables connect out and accept
 * connections in, over both IPv4 and IPv6. The same executable list is passed unchanged to every
 * filter, so one call covers all four direction and family combinations for those programs.
 * EnableTransient adds four filters without flags, and EnablePersistent adds four persistent and
 * four boot-time filters. Each filter is keyed by a fixed GUID from WfpConstantIdentifiers, which
 * is how Remove finds all twelve again in the caller's Transaction.
 */
using System;
using BrareVan.Liberation.Network.Firewall.WFP;
using static BrareVan.Liberation.Network.Firewall.KillSwitch.WfpConstantIdentifiers.KillSwitch;
using static BrareVan.Liberation.Network.Firewall.WFP.Engine.FilteringEngine;

#nullable enable

namespace BrareVan.Liberation.Network.Firewall.KillSwitch.Components;

/// <summary>
/// Holds only the engine reference; the executable list is not stored, so each Enable call must
/// pass it again.
/// </summary>
internal class ProcessPermissions
{
    private readonly WFP.Engine.FilteringEngine _wfpEngine;

    public ProcessPermissions(WFP.Engine.FilteringEngine wfpEngine)
    {
        _wfpEngine = wfpEngine;
    }

    /// <summary>
    /// Forwards processExecutables unchanged to each of the four filters; the engine decides how
    /// paths are matched and what an empty array does. Outbound filters are added before inbound
    /// ones.
    /// </summary>
    public void EnableTransient(Transaction transaction, string ruleName, string ruleDescription,
        string[] processExecutables)
    {
        // With no flags set, these filters are neither persistent nor boot-time.
        var transientFlags = Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_NONE;

        AddProcessFilterOutV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.NonPersistent.ALE_AUTH_CONNECT_V4, transientFlags,
            processExecutables);
        AddProcessFilterOutV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.NonPersistent.ALE_AUTH_CONNECT_V6, transientFlags,
            processExecutables);

        AddProcessFilterInV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4,
            transientFlags, processExecutables);
        AddProcessFilterInV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6,
            transientFlags, processExecutables);
    }

    /// <summary>
    /// Builds two sets of four filters from the same executable list: the persistent set under the
    /// Persistent keys and the boot-time set under the BootTime keys. That is eight filters in
    /// total, all in one transaction.
    /// </summary>
    public void EnablePersistent(Transaction transaction, string ruleName, string ruleDescription,
        string[] processExecutables)
    {
        // A persistent filter in WFP stays in place across restarts of the filtering engine and of
        // the machine.
        var persistentFlags = Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_PERSISTENT;

        AddProcessFilterOutV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.Persistent.ALE_AUTH_CONNECT_V4, persistentFlags,
            processExecutables);
        AddProcessFilterOutV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.Persistent.ALE_AUTH_CONNECT_V6, persistentFlags,
            processExecutables);

        AddProcessFilterInV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V4,
            persistentFlags, processExecutables);
        AddProcessFilterInV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V6,
            persistentFlags, processExecutables);

        // Boot-time filters cover system startup before the filtering engine service runs. They
        // need the separate BootTime keys because WFP filter keys must be unique.
        var bootTimeFlags = Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_BOOTTIME;

        AddProcessFilterOutV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.BootTime.ALE_AUTH_CONNECT_V4, bootTimeFlags,
            processExecutables);
        AddProcessFilterOutV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.BootTime.ALE_AUTH_CONNECT_V6, bootTimeFlags,
            processExecutables);

        AddProcessFilterInV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V4, bootTimeFlags,
            processExecutables);
        AddProcessFilterInV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V6, bootTimeFlags,
            processExecutables);
    }

    /// <summary>
    /// Deletes every key of all three sets (twelve in all), whether or not the matching filters
    /// were added. The keys do not depend on the executable list, so the same deletes apply
    /// whatever list the Enable call used.
    /// </summary>
    public void Remove(Transaction transaction)
    {
        // NonPersistent
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.NonPersistent.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.NonPersistent.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6);
        // Persistent
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.Persistent.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.Persistent.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V6);
        // BootTime
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.BootTime.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.BootTime.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.ProcessBasedPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V6);
    }

    /// <summary>
    /// Builds the identifier from the shared name and description plus the key, and requests an
    /// inbound IPv4 permit restricted to the given executables. remoteIps is not passed, so the
    /// engine method's default for that parameter applies.
    /// </summary>
    private void AddProcessFilterInV4(Transaction transaction, string ruleName, string ruleDescription,
        Guid filterKey, Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG flags, string[] processExecutables)
    {
        var identifier = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);

        _wfpEngine.AddFilterInV4(transaction, identifier, flags, isPermit: true, processExecutables: processExecutables);
    }

    /// <summary>
    /// Same as the inbound IPv4 helper, but it calls the engine's IPv6 method.
    /// </summary>
    private void AddProcessFilterInV6(Transaction transaction, string ruleName, string ruleDescription,
        Guid filterKey, Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG flags, string[] processExecutables)
    {
        var identifier = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);

        _wfpEngine.AddFilterInV6(transaction, identifier, flags, isPermit: true, processExecutables: processExecutables);
    }

    /// <summary>
    /// Outbound IPv4 counterpart, used for the connect keys; remoteIps is again left at its
    /// default.
    /// </summary>
    private void AddProcessFilterOutV4(Transaction transaction, string ruleName, string ruleDescription,
        Guid filterKey, Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG flags, string[] processExecutables)
    {
        var identifier = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);

        _wfpEngine.AddFilterOutV4(transaction, identifier, flags, isPermit: true,
            processExecutables: processExecutables);
    }

    /// <summary>
    /// Outbound IPv6 counterpart; only the engine method differs from the other three helpers.
    /// </summary>
    private void AddProcessFilterOutV6(Transaction transaction, string ruleName, string ruleDescription,
        Guid filterKey, Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG flags, string[] processExecutables)
    {
        var identifier = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);

        _wfpEngine.AddFilterOutV6(transaction, identifier, flags, isPermit: true,
            processExecutables: processExecutables);
    }
}
