/*
 * Adds permit filters that let local network traffic through the kill switch on the outbound
 * connect and inbound accept layers, for IPv4 and IPv6. The shared engine builds the conditions
 * from a DNS port list and a fixed range list per address family. Each family's condition array is
 * reused for both its connect and accept filters. EnablePersistent installs a persistent and a
 * boot-time copy of the four filters, EnableTransient installs one copy with no flag, and Remove
 * deletes all twelve fixed keys.
 */
using System;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.Firewall.WFP.Engine;
using Vanara.PInvoke;
using static Vanara.PInvoke.FwpUClnt;
using FWPM_FILTER_CONDITION0 = global::PInvoke.Errata.FwpUClnt.FWPM_FILTER_CONDITION0;

namespace BrareVan.Liberation.Network.Firewall.KillSwitch.Components;

internal class LanPermissions
{
    /// <summary>
    /// Supplied by the owner; this class only adds and deletes filters through it.
    /// </summary>
    private readonly FilteringEngine _wfpEngine;

    public LanPermissions(FilteringEngine wfpEngine)
    {
        _wfpEngine = wfpEngine;
    }

    /// <summary>
    /// Port 53, the standard DNS port. How the port combines with the ranges is decided inside
    /// CreateIpFilterConditions. Each access returns a new array.
    /// </summary>
    private static ushort[] DnsPorts => [ 53 ];

    private static string[] IpV4Ranges => [
        "192.168.0.0/16",
        "172.16.0.0/12",
        "10.0.0.0/8",
        "239.255.255.250/32",
        "224.0.0.0/24",
        "255.255.255.255/32"
    ];

    /// <summary>
    /// IPv6 ranges: link-local fe80::/10, unique-local fc00::/7 (fc00:: through fdff:ffff:…), and
    /// four single multicast addresses with group id c at different scopes.
    /// </summary>
    private static string[] IpV6Ranges => [
        "fe80::/10",
        "fc00::/7",
        "ff02::c/128",
        "ff05::c/128",
        "ff08::c/128",
        "ff0e::c/128"
    ];

    /// <summary>
    /// Builds the conditions once and reuses them for all eight filters. Each V4 layer must get the
    /// IPv4 conditions and each V6 layer the IPv6 conditions, so a new filter has to keep the layer
    /// and the array matched.
    /// </summary>
    public void EnablePersistent(
        FilteringEngine.Transaction transaction,
        string ruleName,
        string ruleDescription)
    {
        var conditionsIpv4 = ConditionsIPv4();
        var conditionsIpv6 = ConditionsIPv6();

        // The first pass uses the persistent flag; the same variable is reassigned for the
        // boot-time pass below.
        FWPM_FILTER_FLAG dynamicFlag = FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_PERSISTENT;

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.Persistent.ALE_AUTH_CONNECT_V4,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_CONNECT_V4, conditionsIpv4);

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.Persistent.ALE_AUTH_CONNECT_V6,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_CONNECT_V6, conditionsIpv6);

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V4,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4, conditionsIpv4);

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V6,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6, conditionsIpv6);

        // The second pass adds the same four permits under the separate BootTime keys.
        dynamicFlag = FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_BOOTTIME;

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.BootTime.ALE_AUTH_CONNECT_V4,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_CONNECT_V4, conditionsIpv4);

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.BootTime.ALE_AUTH_CONNECT_V6,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_CONNECT_V6, conditionsIpv6);

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V4,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4, conditionsIpv4);

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V6,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6, conditionsIpv6);
    }

    /// <summary>
    /// Adds four filters with no flag under the NonPersistent keys. Unlike BaseBlock there is no
    /// incoming-connections switch, so the inbound LAN accept permits are always added.
    /// </summary>
    public void EnableTransient(
        FilteringEngine.Transaction transaction,
        string ruleName,
        string ruleDescription)
    {
        var conditionsIpv4 = ConditionsIPv4();
        var conditionsIpv6 = ConditionsIPv6();

        FWPM_FILTER_FLAG dynamicFlag = FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_NONE;

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.NonPersistent.ALE_AUTH_CONNECT_V4,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_CONNECT_V4, conditionsIpv4);

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.NonPersistent.ALE_AUTH_CONNECT_V6,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_CONNECT_V6, conditionsIpv6);

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4, conditionsIpv4);

        AddFilter(
            transaction, ruleName, ruleDescription,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6,
            dynamicFlag, FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6, conditionsIpv6);
    }

    /// <summary>
    /// Deletes all twelve keys, whichever enable method ran, so the owner can clear the component
    /// before reapplying.
    /// </summary>
    public void Remove(FilteringEngine.Transaction transaction)
    {
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.NonPersistent.ALE_AUTH_CONNECT_V4);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.NonPersistent.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V4);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.NonPersistent.ALE_AUTH_RECV_ACCEPT_V6);


        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.Persistent.ALE_AUTH_CONNECT_V4);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.Persistent.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V4);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.Persistent.ALE_AUTH_RECV_ACCEPT_V6);


        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.BootTime.ALE_AUTH_CONNECT_V4);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.BootTime.ALE_AUTH_CONNECT_V6);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V4);

        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.LanPermissions.BootTime.ALE_AUTH_RECV_ACCEPT_V6);
    }

    /// <summary>
    /// The false argument pairs the IPv4 range list with IPv4 handling; the flag and the list must
    /// match.
    /// </summary>
    private FWPM_FILTER_CONDITION0[] ConditionsIPv4()
    {
        return _wfpEngine.CreateIpFilterConditions(DnsPorts, IpV4Ranges, false);
    }

    /// <summary>
    /// True is passed only here, together with the IPv6 range list.
    /// </summary>
    private FWPM_FILTER_CONDITION0[] ConditionsIPv6()
    {
        return _wfpEngine.CreateIpFilterConditions(DnsPorts, IpV6Ranges, true);
    }

    /// <summary>
    /// Unlike the BaseBlock helpers, this passes the layer and conditions explicitly. The action is
    /// fixed to permit for every filter this class adds.
    /// </summary>
    private void AddFilter(
        FilteringEngine.Transaction transaction,
        string ruleName,
        string ruleDescription,
        Guid filterKey,
        FWPM_FILTER_FLAG flags,
        Guid layerKey,
        FWPM_FILTER_CONDITION0[] conditions)
    {
        var blockRule = new WfpRuleIdentifier(ruleName, ruleDescription, filterKey);
        var action = FWP_ACTION_TYPE.FWP_ACTION_PERMIT;
        _wfpEngine.AddFilter(transaction, blockRule, flags, action, layerKey, conditions);
    }
}
