/*
 * Shared base for components that edit Windows Firewall rules through the HNetCfg COM objects. It
 * creates policy and rule objects, builds allow and block rules with direction, protocol, program,
 * addresses and ports, and deletes rules by name. Subclasses register each rule name they create
 * with AddRuleToCleanUp, and Dispose deletes rules under every registered name. Every helper
 * creates a new policy object instead of sharing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace BrareVan.Liberation.Network.Firewall.WindowsFirewallComponents;

using global::Vanara.PInvoke;
using static Vanara.PInvoke.FirewallApi;

internal abstract class WindowsFirewallComponentBase: IDisposable
{
    private const string FirewallPolicyTypeName = "HNetCfg.FwPolicy2";
    private const string FirewallRuleTypeName = "HNetCfg.FWRule";
    private const string AllInterfaces = "All";

    /// <summary>
    /// Upper bound on Remove calls for one name, so the delete loop ends even if rules keep
    /// matching.
    /// </summary>
    private const int DeleteRulesMaxCount = 60;

    /// <summary>
    /// HRESULT values compared with Exception.HResult; a failure with either code ends deletion
    /// without an error.
    /// </summary>
    private const uint ERROR_FILE_NOT_FOUND = 0x80070002; // ERROR_FILE_NOT_FOUND
    private const uint E_INVALIDARG = 0x80070057; // E_INVALIDARG

    /// <summary>
    /// Rule names to delete on Dispose; as a set it keeps each name once however often it is
    /// registered.
    /// </summary>
    private readonly SortedSet<string> _ruleNamesForCleanup = new();

    /// <summary>
    /// Calls Remove repeatedly and checks again after each call, because several rules can share a
    /// name, such as the inbound and outbound halves of a permission. With two rules named X, the
    /// first call leaves one (count 1) and the second leaves none (count 2, returned). The loop
    /// stops after 60 calls.
    /// </summary>
    protected static uint DeleteFirewallRulesByName(string ruleName)
    {
        var fwPolicy = CreateFirewallPolicy();

        uint removedCount = 0;

        try
        {
            // ReSharper disable once ForCanBeConvertedToForeach
            // ReSharper disable once LoopCanBePartlyConvertedToQuery
            for (var i = 0; i < DeleteRulesMaxCount; i++)
            {
                fwPolicy.Rules.Remove(ruleName);
                removedCount++;

                if (!RuleByNameExists(ruleName, fwPolicy))
                    return removedCount;
            }
        }
        catch (Exception e)
        {
            // Either listed HRESULT ends the loop and returns the count so far; any other error
            // propagates.
            var hResult = unchecked((uint)e.HResult);
            if (hResult != ERROR_FILE_NOT_FOUND && hResult != E_INVALIDARG)
                throw;
        }

        return removedCount;
    }

    /// <summary>
    /// Compares names ignoring case and skips rules without a name; a null name never counts as
    /// existing.
    /// </summary>
    private static bool RuleByNameExists(string ruleName, INetFwPolicy2 fwPolicy)
    {
        if (ruleName == null)
        {
            return false;
        }
        return fwPolicy.Rules
            .Cast<INetFwRule>()
            .Where(fwRule => fwRule.Name != null)
            .Any(fwRule => fwRule.Name.Equals(ruleName, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// The inbound and outbound overloads differ only in whether they pass remote addresses and
    /// ports; any they leave out go through as null.
    /// </summary>
    protected static void CreateFirewallInboundPermission(INetFwPolicy2 fwPolicy, ProtocolType protocol,
        string processImageFileName, string ruleName, string groupName)
    {
        CreateFirewallPermission(fwPolicy, protocol, true, processImageFileName, ruleName, groupName, null, null);
    }

    protected static void CreateFirewallInboundPermission(INetFwPolicy2 fwPolicy, ProtocolType protocol,
        string processImageFileName, string ruleName, string groupName, string ports)
    {
        CreateFirewallPermission(fwPolicy, protocol, true, processImageFileName, ruleName, groupName, null, ports);
    }

    protected static void CreateFirewallInboundPermission(INetFwPolicy2 fwPolicy, ProtocolType protocol,
        string processImageFileName, string ruleName, string groupName, string remoteAddresses, string ports)
    {
        CreateFirewallPermission(fwPolicy, protocol, true, processImageFileName, ruleName, groupName, remoteAddresses,
            ports);
    }

    protected static void CreateFirewallOutboundPermission(INetFwPolicy2 fwPolicy, ProtocolType protocol,
        string processImageFileName, string ruleName, string groupName)
    {
        CreateFirewallPermission(fwPolicy, protocol, false, processImageFileName, ruleName, groupName, null, null);
    }

    protected static void CreateFirewallOutboundPermission(INetFwPolicy2 fwPolicy, ProtocolType protocol,
        string processImageFileName, string ruleName, string groupName, string ports)
    {
        CreateFirewallPermission(fwPolicy, protocol, false, processImageFileName, ruleName, groupName, null, ports);
    }

    /// <summary>
    /// All permission rules are built here; a null remoteAddresses or ports leaves that property
    /// unset on the rule.
    /// </summary>
    protected static void CreateFirewallPermission(INetFwPolicy2 fwPolicy, ProtocolType protocol,
        bool inboundRule, string processImageFileName, string ruleName, string groupName, string remoteAddresses,
        string ports)
    {
        var udpFirewallRule = CreateNewFirewallRule(protocol, inboundRule, processImageFileName, ruleName, groupName,
            remoteAddresses, ports);

        udpFirewallRule.Action = NET_FW_ACTION.NET_FW_ACTION_ALLOW;
        udpFirewallRule.Enabled = true;

        fwPolicy.Rules.Add(udpFirewallRule);
    }

    protected static void CreateFirewallBlock(INetFwPolicy2 fwPolicy, ProtocolType protocol
        , bool inboundRule, string processImageFileName, string ruleName, string groupName, string remoteAddresses, string ports)
    {
        var udpFirewallRule = CreateNewFirewallRule(protocol, inboundRule, processImageFileName, ruleName, groupName,
            remoteAddresses, ports);

        udpFirewallRule.Action = NET_FW_ACTION.NET_FW_ACTION_BLOCK;
        udpFirewallRule.Enabled = true;

        fwPolicy.Rules.Add(udpFirewallRule);
    }

    /// <summary>
    /// Builds a base rule with the name, a description equal to the name, the direction and all
    /// interface types. Blank group or remote-address arguments leave those properties unset.
    /// </summary>
    protected static INetFwRule CreateNewFirewallRule(bool inboundRule, string ruleName, string groupName, string remoteAddresses)
    {
        var firewallRule = CreateFirewallRule();

        firewallRule.Name = ruleName;
        firewallRule.Description = ruleName;

        if (!string.IsNullOrWhiteSpace(groupName))
            firewallRule.Grouping = groupName;

        if (!string.IsNullOrWhiteSpace(remoteAddresses))
            firewallRule.RemoteAddresses = remoteAddresses;

        firewallRule.Direction = inboundRule ? NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_IN : NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_OUT;

        firewallRule.InterfaceTypes = AllInterfaces;

        return firewallRule;
    }

    /// <summary>
    /// Adds program, protocol and ports. Inbound rules restrict the local port, the one being
    /// listened on, and outbound rules the remote port, the destination.
    /// </summary>
    protected static INetFwRule CreateNewFirewallRule(ProtocolType protocol, bool inboundRule,
        string processImageFileName, string ruleName, string groupName, string remoteAddresses, string ports)
    {
        var firewallRule = CreateNewFirewallRule(inboundRule, ruleName, groupName, remoteAddresses);

        if (!string.IsNullOrWhiteSpace(processImageFileName))
        {
            firewallRule.ApplicationName = processImageFileName;
        }

        firewallRule.Protocol = (int)protocol;

        if (!string.IsNullOrWhiteSpace(ports))
        {
            if (inboundRule)
                firewallRule.LocalPorts = ports;
            else
                firewallRule.RemotePorts = ports;
        }

        return firewallRule;
    }

    protected static INetFwPolicy2 CreateFirewallPolicy()
    {
        return CreateInstanceOf<INetFwPolicy2>(FirewallPolicyTypeName);
    }

    protected static INetFwRule CreateFirewallRule()
    {
        return CreateInstanceOf<INetFwRule>(FirewallRuleTypeName);
    }

    private static T CreateInstanceOf<T>(string typeName)
    {
        // Each call creates a new COM object, so callers see the current rule set.
        // Off Windows there is no Windows Firewall: its stand-in keeps the rules.
        if (!OperatingSystem.IsWindows())
            return (T)StandInWindowsFirewall.Create(typeName);

        var type = Type.GetTypeFromProgID(typeName);

        // Thrown when no COM type is registered under the ProgID.
        if (type == null)
        {
            throw new ApplicationException($"Unable to get type for `{typeName}`");
        }

        var instance = (T)Activator.CreateInstance(type);

        if (instance == null)
        {
            throw new ApplicationException($"Unable to create instance of `{typeName}`");
        }

        return instance;
    }

    protected void AddRuleToCleanUp(string ruleName)
    {
        _ruleNamesForCleanup.Add(ruleName);
    }

    /// <summary>
    /// Deletes rules under every registered name and then clears the set, so a second Dispose does
    /// nothing.
    /// </summary>
    public void Dispose()
    {
        foreach (var ruleName in _ruleNamesForCleanup)
        {
            DeleteFirewallRulesByName(ruleName);
        }

        _ruleNamesForCleanup.Clear();
    }
}
