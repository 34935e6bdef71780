/*
 * Adds and removes WFP permit filters for loopback traffic by calling the shared FilteringEngine's
 * dedicated loopback permit method instead of passing an address list. Every filter is keyed by a
 * fixed GUID from WfpConstantIdentifiers, so Remove needs nothing from the Enable calls and
 * deletes the full set of twelve keys. EnablePersistent adds eight filters, four persistent and
 * four boot-time, and EnableTransient adds four without flags. All of this work runs inside the
 * Transaction the caller supplies.
 */
using System;
using BrareVan.Liberation.Network.Firewall.WFP;
using static BrareVan.Liberation.Network.Firewall.KillSwitch.WfpConstantIdentifiers.KillSwitch;
using static BrareVan.Liberation.Network.Firewall.WFP.Engine.FilteringEngine;

#nullable enable

namespace BrareVan.Liberation.Network.Firewall.KillSwitch.Components;

/// <summary>
/// Keeps no record of which filters it added; the fixed keys are the only link between the Enable
/// methods and Remove.
/// </summary>
internal class LoopbackPermissions
{
    private readonly WFP.Engine.FilteringEngine _wfpEngine;

    public LoopbackPermissions(WFP.Engine.FilteringEngine wfpEngine)
    {
        _wfpEngine = wfpEngine;
    }

    /// <summary>
    /// Adds connect and receive-accept permits for IPv4 and IPv6 with the persistent flag, then
    /// repeats all four with the boot-time flag under separate BootTime keys. That gives eight
    /// filters in one transaction.
    /// </summary>
    public void EnablePersistent(Transaction transaction, string ruleName, string ruleDescription)
    {
        // A persistent filter in WFP survives restarts of the filtering engine and the machine.
        var flags = Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_PERSISTENT;

        // output: true asks for an outbound filter and false for an inbound one, and isIpV6 picks
        // the address family. The engine method receives both flags and decides what each filter
        // matches.
        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.Persistent.ALE_AUTH_CONNECT_V4, flags, output: true,
            isIpV6: false);
        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.Persistent.ALE_AUTH_CONNECT_V6, flags, output: true,
            isIpV6: true);
        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V4, flags,
            output: false, isIpV6: false);
        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V6, flags,
            output: false, isIpV6: true);

        // Boot-time filters apply while the system starts, before the filtering engine service
        // runs, so loopback stays allowed in that window as well. They take the BootTime keys
        // because WFP filter keys must be unique.
        var bootTimeFlags = Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_BOOTTIME;
        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.BootTime.ALE_AUTH_CONNECT_V4, bootTimeFlags,
            output: true, isIpV6: false);
        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.BootTime.ALE_AUTH_CONNECT_V6, bootTimeFlags,
            output: true, isIpV6: true);
        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V4, bootTimeFlags,
            output: false, isIpV6: false);
        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V6, bootTimeFlags,
            output: false, isIpV6: true);
    }

    /// <summary>
    /// Adds the same four combinations as the persistent set, but with FWPM_FILTER_FLAG_NONE and
    /// the NonPersistent keys, and with no boot-time copies.
    /// </summary>
    public void EnableTransient(Transaction transaction, string ruleName, string ruleDescription)
    {
        var flags = Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_NONE;

        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.NonPersistent.ALE_AUTH_CONNECT_V4, flags,
            output: true, isIpV6: false);
        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.NonPersistent.ALE_AUTH_CONNECT_V6, flags,
            output: true, isIpV6: true);
        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4, flags,
            output: false, isIpV6: false);
        AddLoopbackPermitFilter(transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6, flags,
            output: false, isIpV6: true);
    }

    /// <summary>
    /// Deletes the NonPersistent, Persistent and BootTime keys (twelve in all) through the caller's
    /// transaction, regardless of which Enable method ran. Nothing checks first whether a key was
    /// ever added.
    /// </summary>
    public void Remove(Transaction transaction)
    {
        // NonPersistent
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.NonPersistent.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.NonPersistent.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6);

        // Persistent
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.Persistent.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.Persistent.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V6);

        // BootTime
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.BootTime.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.BootTime.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LoopbackPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V6);
    }

    /// <summary>
    /// Pairs the key with the shared name and description, so every filter from one Enable call
    /// carries the same text and differs only by key, direction and family.
    /// </summary>
    private void AddLoopbackPermitFilter(Transaction transaction, string ruleName, string ruleDescription,
        Guid filterKey, Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG flags, bool output, bool isIpV6)
    {
        var identifier = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);

        _wfpEngine.AddLoopbackPermitFilter(transaction, identifier, flags, output, isIpV6);
    }
}
