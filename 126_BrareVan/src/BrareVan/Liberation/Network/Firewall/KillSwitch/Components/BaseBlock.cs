/*
 * Installs and removes the kill switch's baseline deny filters through a FilteringEngine, always
 * inside a transaction that the caller owns. EnablePersistent adds the deny filters twice, once
 * flagged persistent and once flagged boot-time, while EnableTransient adds one set with no flag.
 * Outbound IPv4 and IPv6 filters are always added; inbound ones only when incoming connections are
 * not allowed. Each filter uses a fixed key from WfpConstantIdentifiers, so Remove can delete all
 * twelve possible keys without tracking which were added.
 */
using System;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.Firewall.WFP.Engine;
using Vanara.PInvoke;
using static Vanara.PInvoke.FwpUClnt;

namespace BrareVan.Liberation.Network.Firewall.KillSwitch.Components;

internal class BaseBlock
{
    /// <summary>
    /// Supplied by the owner and never created or disposed here; LeakBlockAndKillSwitch passes the
    /// same instance to every component.
    /// </summary>
    private readonly FilteringEngine _wfpEngine;

    public BaseBlock(FilteringEngine wfpEngine)
    {
        _wfpEngine = wfpEngine;
    }

    /// <summary>
    /// Adds eight filters when allowIncomingConnections is false (four persistent, four boot-time)
    /// and four when it is true (outbound only, per flag). Nothing here commits; that is left to
    /// the caller's transaction.
    /// </summary>
    public void EnablePersistent(
        FilteringEngine.Transaction transaction,
        string ruleName,
        string ruleDescription,
        bool allowIncomingConnections)
    {
        // The same variable holds the flag for both passes; this first pass uses the persistent
        // flag.
        FWPM_FILTER_FLAG dynamicFlag = FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_PERSISTENT;

        AddDenyFilterOutV4(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.Persistent.ALE_AUTH_CONNECT_V4, dynamicFlag);
        AddDenyFilterOutV6(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.Persistent.ALE_AUTH_CONNECT_V6, dynamicFlag);

        // With incoming connections allowed, no inbound deny filter is added for this pass.
        if (!allowIncomingConnections)
        {
            AddDenyFilterInV4(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.Persistent.ALE_AUTH_RECV_ACCEPT_V4, dynamicFlag);
            AddDenyFilterInV6(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.Persistent.ALE_AUTH_RECV_ACCEPT_V6, dynamicFlag);
        }

        // The second pass repeats the filters under the separate BootTime keys, because one key
        // can identify only one filter.
        dynamicFlag = FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_BOOTTIME;

        AddDenyFilterOutV4(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.BootTime.ALE_AUTH_CONNECT_V4, dynamicFlag);
        AddDenyFilterOutV6(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.BootTime.ALE_AUTH_CONNECT_V6, dynamicFlag);

        if (!allowIncomingConnections)
        {
            AddDenyFilterInV4(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.BootTime.ALE_AUTH_RECV_ACCEPT_V4, dynamicFlag);
            AddDenyFilterInV6(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.BootTime.ALE_AUTH_RECV_ACCEPT_V6, dynamicFlag);
        }
    }

    /// <summary>
    /// Adds up to four filters with no flag under the NonPersistent keys: the two outbound ones
    /// always, and the two inbound ones only when allowIncomingConnections is false.
    /// </summary>
    public void EnableTransient(
        FilteringEngine.Transaction transaction,
        string ruleName,
        string ruleDescription,
        bool allowIncomingConnections)
    {
        FWPM_FILTER_FLAG dynamicFlag = FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_NONE;

        AddDenyFilterOutV4(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.NonPersistent.ALE_AUTH_CONNECT_V4, dynamicFlag);
        AddDenyFilterOutV6(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.NonPersistent.ALE_AUTH_CONNECT_V6, dynamicFlag);

        if (!allowIncomingConnections)
        {
            AddDenyFilterInV4(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4, dynamicFlag);
            AddDenyFilterInV6(transaction, ruleName, ruleDescription, WfpConstantIdentifiers.KillSwitch.BaseBlock.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6, dynamicFlag);
        }
    }

    /// <summary>
    /// Deletes every key in the NonPersistent, Persistent and BootTime groups, whichever enable
    /// method ran and whether or not inbound filters were added. This lets the owner call it before
    /// any enable to reach a known state. How a missing key is handled is up to DeleteFilter.
    /// </summary>
    public void Remove(FilteringEngine.Transaction transaction)
    {
        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.NonPersistent.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.NonPersistent.ALE_AUTH_CONNECT_V6);
        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6);

        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.Persistent.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.Persistent.ALE_AUTH_CONNECT_V6);
        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.Persistent.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.Persistent.ALE_AUTH_RECV_ACCEPT_V6);

        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.BootTime.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.BootTime.ALE_AUTH_CONNECT_V6);
        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.BootTime.ALE_AUTH_RECV_ACCEPT_V4);
        _wfpEngine.DeleteFilter(transaction, WfpConstantIdentifiers.KillSwitch.BaseBlock.BootTime.ALE_AUTH_RECV_ACCEPT_V6);
    }
    
    /// <summary>
    /// No action or layer is passed here, so AddFilterInV4 decides them; this helper only wraps the
    /// name, description and key.
    /// </summary>
    private void AddDenyFilterInV4(
        FilteringEngine.Transaction transaction,
        string ruleName,
        string ruleDescription,
        Guid filterKey,
        FWPM_FILTER_FLAG flags)
    {
        var blockRule = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);
        _wfpEngine.AddFilterInV4(transaction, blockRule, flags);
    }

    /// <summary>
    /// Same as the IPv4 inbound helper, but it calls AddFilterInV6.
    /// </summary>
    private void AddDenyFilterInV6(
        FilteringEngine.Transaction transaction,
        string ruleName,
        string ruleDescription,
        Guid filterKey,
        FWPM_FILTER_FLAG flags)
    {
        var blockRule = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);
        _wfpEngine.AddFilterInV6(transaction, blockRule, flags);
    }

    /// <summary>
    /// Outbound IPv4 variant; it calls AddFilterOutV4.
    /// </summary>
    private void AddDenyFilterOutV4(
        FilteringEngine.Transaction transaction,
        string ruleName,
        string ruleDescription,
        Guid filterKey,
        FWPM_FILTER_FLAG flags)
    {
        var blockRule = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);
        _wfpEngine.AddFilterOutV4(transaction, blockRule, flags);
    }

    /// <summary>
    /// Outbound IPv6 variant; it calls AddFilterOutV6.
    /// </summary>
    private void AddDenyFilterOutV6(
        FilteringEngine.Transaction transaction,
        string ruleName,
        string ruleDescription,
        Guid filterKey,
        FWPM_FILTER_FLAG flags)
    {
        var blockRule = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);
        _wfpEngine.AddFilterOutV6(transaction, blockRule, flags);
    }
}
