using System;
using BrareVan.Liberation.Network.Firewall.WFP;
using static BrareVan.Liberation.Network.Firewall.KillSwitch.WfpConstantIdentifiers.KillSwitch;
using static BrareVan.Liberation.Network.Firewall.WFP.Engine.FilteringEngine;

#nullable enable

namespace BrareVan.Liberation.Network.Firewall.KillSwitch.Components;

/// <summary>
/// Keeps no record of what it added; the fixed keys are the only link between the Enable methods
/// and Remove.
/// </summary>
internal class LocalhostPermissions
{
    private readonly WFP.Engine.FilteringEngine _wfpEngine;

    public LocalhostPermissions(WFP.Engine.FilteringEngine wfpEngine)
    {
        _wfpEngine = wfpEngine;
    }

    private static string[] LoopbackMaskV4 => ["127.0.0.0/8"];
    /// <summary>
    /// A /128 prefix keeps all 128 bits, so only the single address ::1 matches.
    /// </summary>
    private static string[] LoopbackMaskV6 => ["::1/128"];

    /// <summary>
    /// Adds one outbound and one inbound permit per address family, each with
    /// FWPM_FILTER_FLAG_NONE, so none carries the persistent or boot-time flag. All four share the
    /// caller's name and description and differ only by key, direction and family.
    /// </summary>
    public void EnableTransient(Transaction transaction, string ruleName, string ruleDescription)
    {
        var flags = Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_NONE;

        // Outbound filters are added before inbound ones. Each call uses its own NonPersistent
        // key, so Remove can delete it by that key.
        AddRemoteFilterOutV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.NonPersistent.ALE_AUTH_CONNECT_V4, flags);
        AddRemoteFilterOutV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.NonPersistent.ALE_AUTH_CONNECT_V6, flags);

        AddRemoteFilterInV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4, flags);
        AddRemoteFilterInV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6, flags);
    }

    /// <summary>
    /// Adds the same four direction and family combinations twice: once with the persistent flag
    /// under the Persistent keys, and once with the boot-time flag under the BootTime keys. That
    /// gives eight filters in one transaction.
    /// </summary>
    public void EnablePersistent(Transaction transaction, string ruleName, string ruleDescription)
    {
        // In WFP a persistent filter stays in place across restarts of the filtering engine and of
        // the machine.
        var flags = Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_PERSISTENT;

        AddRemoteFilterOutV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.Persistent.ALE_AUTH_CONNECT_V4, flags);
        AddRemoteFilterOutV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.Persistent.ALE_AUTH_CONNECT_V6, flags);

        AddRemoteFilterInV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V4, flags);
        AddRemoteFilterInV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V6, flags);

        // A boot-time filter is enforced while the system starts, before the filtering engine
        // service runs. WFP filter keys must be unique, so this set cannot reuse the persistent
        // filters' GUIDs and takes the BootTime keys.
        var bootTimeFlags = Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_BOOTTIME;
        AddRemoteFilterOutV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.BootTime.ALE_AUTH_CONNECT_V4, bootTimeFlags);
        AddRemoteFilterOutV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.BootTime.ALE_AUTH_CONNECT_V6, bootTimeFlags);

        AddRemoteFilterInV4(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V4, bootTimeFlags);
        AddRemoteFilterInV6(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V6, bootTimeFlags);
    }

    /// <summary>
    /// Deletes all twelve keys (NonPersistent, Persistent and BootTime) in the caller's
    /// transaction, so one call clears whatever mix of Enable calls came before. Nothing here
    /// checks which filters exist before deleting them.
    /// </summary>
    public void Remove(Transaction transaction)
    {
        // NonPersistent
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.NonPersistent.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.NonPersistent.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6);

        // Persistent
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.Persistent.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.Persistent.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V6);

        // BootTime
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.BootTime.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.BootTime.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LocalhostPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V6);
    }

    /// <summary>
    /// Wraps the key with the caller's name and description and asks the engine for an inbound IPv4
    /// permit limited to the loopback range. The three helpers below differ only in the engine
    /// method (in or out, V4 or V6) and the mask they pass.
    /// </summary>
    private void AddRemoteFilterInV4(Transaction transaction, string ruleName, string ruleDescription, Guid filterKey,
        Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG flags)
    {
        var identifier = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);

        _wfpEngine.AddFilterInV4(transaction, identifier, flags, isPermit: true, remoteIps: LoopbackMaskV4);
    }

    private void AddRemoteFilterInV6(Transaction transaction, string ruleName, string ruleDescription, Guid filterKey,
        Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG flags)
    {
        var identifier = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);

        // Uses the IPv6 mask, so only ::1 is matched on this inbound filter.
        _wfpEngine.AddFilterInV6(transaction, identifier, flags, isPermit: true, remoteIps: LoopbackMaskV6);
    }

    private void AddRemoteFilterOutV4(Transaction transaction, string ruleName, string ruleDescription, Guid filterKey,
        Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG flags)
    {
        var identifier = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);

        // Outbound counterpart of the inbound IPv4 helper, with the same /8 mask.
        _wfpEngine.AddFilterOutV4(transaction, identifier, flags, isPermit: true, remoteIps: LoopbackMaskV4);
    }

    private void AddRemoteFilterOutV6(Transaction transaction, string ruleName, string ruleDescription, Guid filterKey,
        Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG flags)
    {
        var identifier = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);

        _wfpEngine.AddFilterOutV6(transaction, identifier, flags, isPermit: true, remoteIps: LoopbackMaskV6);
    }
}
