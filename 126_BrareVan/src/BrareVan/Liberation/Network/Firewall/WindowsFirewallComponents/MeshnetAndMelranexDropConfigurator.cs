using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace BrareVan.Liberation.Network.Firewall.WindowsFirewallComponents;

using global::Vanara.PInvoke;
using Helpers;
using BrareVan.Liberation.Network.Firewall.Models;
using static Vanara.PInvoke.FirewallApi;

internal class MeshnetAndMelranexDropConfigurator : WindowsFirewallComponentBase
{
    /// <summary>
    /// These fields hold the names, group and peer lists from the last Allow calls, and the Close
    /// methods and RemoveAllMeshnetAndMelranexDropRules act on them; until an Allow runs they are
    /// empty strings and empty lists.
    /// </summary>
    private string _ruleGroupName = string.Empty;
    private List<IPAddress> _peersMeshnetRemoteAccess = new();
    private List<IPAddress> _peersMeshnetMelranexDrop = new();
    private string _ruleNameMeshnetBlock = string.Empty;
    private string _ruleNameMeshnetPassRemoteAccess = string.Empty;
    private string _processNameMelranexDropListener = string.Empty;
    private string _ruleNameMeshnetPassMelranexDropPeers = string.Empty;
    private string _ruleNameMeshnetPassMelranexDropListener = string.Empty;

    /// <summary>
    /// True when any firewall rule with a block action targets the given program image from outside
    /// groupName (see IsLorbeRelBlockedRule).
    /// </summary>
    public bool IsMelranexDropListenerBlocked(string melranexDropListenerProcessImageFileName, string groupName)
    {
        return CreateFirewallPolicy().Rules.Cast<INetFwRule>().Any(fwRule =>
            IsLorbeRelBlockedRule(fwRule, melranexDropListenerProcessImageFileName, groupName));
    }

    /// <summary>
    /// Deletes the rules IsMelranexDropListenerBlocked would find and returns the summed counts
    /// from DeleteFirewallRulesByName. Names are gathered first so the rule collection is not
    /// changed while it is enumerated, and the set keeps each name once because one delete by name
    /// removes every rule with that name.
    /// </summary>
    public uint RemoveMelranexDropListenerBlock(string melranexDropListenerProcessImageFileName, string groupName)
    {
        var toRemove = new SortedSet<string>();
        var fwPolicy = CreateFirewallPolicy();

        uint removedCount = 0;

        foreach (INetFwRule fwRule in fwPolicy.Rules)
        {
            if (IsLorbeRelBlockedRule(fwRule, melranexDropListenerProcessImageFileName, groupName))
                toRemove.Add(fwRule.Name);
        }

        foreach (var ruleName in toRemove)
            removedCount += DeleteFirewallRulesByName(ruleName);

        return removedCount;
    }

    /// <summary>
    /// Only stores the image path; no rule changes until AllowMelranexDropListener or
    /// AllowMeshnetMelranexDrop uses it.
    /// </summary>
    public void SetMelranexDropListenerProcess(string melranexDropListenerProcessImageFileName)
    {
        _processNameMelranexDropListener = melranexDropListenerProcessImageFileName;
    }

    /// <summary>
    /// Opens MELRANEX_DROP_TCP_PORT over TCP for the listener process in both directions, from any
    /// remote address. Throws InvalidOperationException, outside any wrapping, when no process has
    /// been set.
    /// </summary>
    public void AllowMelranexDropListener(string passMelranexDropListenerRuleName, string groupName)
    {
        if (string.IsNullOrWhiteSpace(_processNameMelranexDropListener))
        {
            throw new InvalidOperationException("MelranexDrop Listener process not set");
        }

        // Deleting earlier rules of this name first stops repeated calls from stacking duplicates.
        // The two new rules share the name, so one later delete by name removes the pair.
        DeleteFirewallRulesByName(passMelranexDropListenerRuleName);

        _ruleNameMeshnetPassMelranexDropListener = passMelranexDropListenerRuleName;
        _ruleGroupName = groupName;

        var fwPolicy = CreateFirewallPolicy();

        var tcpPort = MeshnetDefines.MELRANEX_DROP_TCP_PORT.ToString();

        // Inbound the port becomes the local port and outbound the remote port, as decided in
        // CreateNewFirewallRule.
        CreateFirewallInboundPermission(fwPolicy, ProtocolType.Tcp, _processNameMelranexDropListener,
            _ruleNameMeshnetPassMelranexDropListener, groupName, tcpPort);

        CreateFirewallOutboundPermission(fwPolicy, ProtocolType.Tcp, _processNameMelranexDropListener,
            _ruleNameMeshnetPassMelranexDropListener, groupName, tcpPort);

        AddRuleToCleanUp(passMelranexDropListenerRuleName);
    }

    /// <summary>
    /// Deletes both listener rules by the name stored in AllowMelranexDropListener.
    /// </summary>
    public void CloseMelranexDropListener()
    {
        DeleteFirewallRulesByName(_ruleNameMeshnetPassMelranexDropListener);
    }

    /// <summary>
    /// Replaces the shared block rule and the remote-access pass rules. With installBlockingRules
    /// the block rule gets holes for remote-access and MelranexDrop peers alike. With
    /// installPermissiveRules, inbound traffic from remote-access peers and outbound traffic to the
    /// whole meshnet range are allowed. Any failure surfaces as WindowsFirewallException.
    /// </summary>
    public void AllowMeshnetRemoteAccess(string blockMeshnetRuleName,
        string passRemoteAccessRuleName,
        string groupName,
        IEnumerable<IPAddress> remoteAccessPeers,
        bool installBlockingRules,
        bool installPermissiveRules)
    {
        try
        {
            DeleteFirewallRulesByName(blockMeshnetRuleName);
            DeleteFirewallRulesByName(passRemoteAccessRuleName);

            // The fields are set before the Setup calls because both read names and peer lists
            // from them. ToList takes a copy, so later changes to the caller's sequence have no
            // effect.
            _ruleNameMeshnetBlock = blockMeshnetRuleName;
            _ruleNameMeshnetPassRemoteAccess = passRemoteAccessRuleName;
            _ruleGroupName = groupName;
            _peersMeshnetRemoteAccess = remoteAccessPeers.ToList();

            var fwPolicy = CreateFirewallPolicy();

            SetupMeshnetBlockingRules(fwPolicy, groupName, installBlockingRules);
            SetupMeshnetPermissiveRules(fwPolicy, groupName, installPermissiveRules);
        }
        catch (Exception e)
        {
            throw new WindowsFirewallException(e);
        }
    }

    /// <summary>
    /// With installBlockingRules false the block rule is left as it is; the pass rules are deleted
    /// either way.
    /// </summary>
    public void CloseMeshnetRemoteAccess(bool installBlockingRules)
    {
        try
        {
            // The block rule is rebuilt with only the MelranexDrop peers left as holes, so
            // remote-access peers become blocked again.
            UpdateMeshnetFirewallRules(installBlockingRules, _ruleNameMeshnetBlock, _ruleGroupName, _peersMeshnetMelranexDrop);
            DeleteFirewallRulesByName(_ruleNameMeshnetPassRemoteAccess);
            // Cleared after the rebuild, so a later AllowMeshnetMelranexDrop sees no remote-access
            // peers.
            _peersMeshnetRemoteAccess.Clear();
        }
        catch (Exception e)
        {
            throw new WindowsFirewallException(e);
        }
    }

    /// <summary>
    /// Counterpart of AllowMeshnetRemoteAccess for MelranexDrop peers. Here the missing-listener
    /// check sits inside the try, so it surfaces as WindowsFirewallException wrapping
    /// InvalidOperationException.
    /// </summary>
    public void AllowMeshnetMelranexDrop(string blockMeshnetRuleName,
        string passMelranexDropPeersRuleName,
        string groupName,
        IEnumerable<IPAddress> melranexDropPeers,
        bool installBlockingRules,
        bool installPermissiveRules)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(_processNameMelranexDropListener))
            {
                throw new InvalidOperationException("MelranexDrop Listener process not set");
            }

            // Old rules under both names go first, because the rebuild below adds new ones under
            // the same names.
            DeleteFirewallRulesByName(blockMeshnetRuleName);
            DeleteFirewallRulesByName(passMelranexDropPeersRuleName);

            _ruleNameMeshnetBlock = blockMeshnetRuleName;
            _ruleNameMeshnetPassMelranexDropPeers = passMelranexDropPeersRuleName;
            _ruleGroupName = groupName;
            _peersMeshnetMelranexDrop = melranexDropPeers.ToList();

            UpdateMeshnetMelranexDropRules(groupName, installBlockingRules, installPermissiveRules);
        }
        catch (Exception e)
        {
            throw new WindowsFirewallException(e);
        }
    }

    /// <summary>
    /// Rebuilds the block rule with holes for remote-access peers only, then deletes every
    /// MelranexDrop peer rule. Block and allow rules go together because both kinds use
    /// _ruleNameMeshnetPassMelranexDropPeers. If no remote-access peers remain, the block rule is
    /// deleted and not recreated.
    /// </summary>
    public void CloseMeshnetMelranexDrop(bool installBlockingRules)
    {
        try
        {
            UpdateMeshnetFirewallRules(installBlockingRules, _ruleNameMeshnetBlock, _ruleGroupName, _peersMeshnetRemoteAccess);
            DeleteFirewallRulesByName(_ruleNameMeshnetPassMelranexDropPeers);
            _peersMeshnetMelranexDrop.Clear();
        }
        catch (Exception e)
        {
            throw new WindowsFirewallException(e);
        }
    }

    /// <summary>
    /// Deletes the four remembered rule names but keeps the fields and peer lists as they are.
    /// </summary>
    public void RemoveAllMeshnetAndMelranexDropRules()
    {
        try
        {
            DeleteFirewallRulesByName(_ruleNameMeshnetPassMelranexDropPeers);
            DeleteFirewallRulesByName(_ruleNameMeshnetPassMelranexDropListener);
            DeleteFirewallRulesByName(_ruleNameMeshnetPassRemoteAccess);
            DeleteFirewallRulesByName(_ruleNameMeshnetBlock);
        }
        catch (Exception e)
        {
            throw new WindowsFirewallException(e);
        }
    }

    /// <summary>
    /// Merging both lists keeps holes for MelranexDrop peers already set up while remote access is
    /// being configured.
    /// </summary>
    private void SetupMeshnetBlockingRules(INetFwPolicy2 fwPolicy, string groupName, bool installBlockingRules)
    {
        if (!installBlockingRules)
            return;

        var peersMeshnetAndMelranexDrop = new List<IPAddress>();

        peersMeshnetAndMelranexDrop.AddRange(_peersMeshnetRemoteAccess);
        peersMeshnetAndMelranexDrop.AddRange(_peersMeshnetMelranexDrop);

        MeshnetDefaultBlockExceptPeers(fwPolicy, _ruleNameMeshnetBlock, groupName, peersMeshnetAndMelranexDrop);
        AddRuleToCleanUp(_ruleNameMeshnetBlock);
    }

    /// <summary>
    /// MeshnetAllowPeers adds the inbound rule only when there are remote-access peers, but always
    /// adds the outbound rule.
    /// </summary>
    private void SetupMeshnetPermissiveRules(INetFwPolicy2 fwPolicy, string groupName, bool installPermissiveRules)
    {
        if (!installPermissiveRules)
            return;

        MeshnetAllowPeers(fwPolicy, _ruleNameMeshnetPassRemoteAccess, groupName, _peersMeshnetRemoteAccess);
        AddRuleToCleanUp(_ruleNameMeshnetPassRemoteAccess);
    }

    /// <summary>
    /// Rebuilds the MelranexDrop side from the fields set in AllowMeshnetMelranexDrop: a block rule
    /// for the meshnet range, narrowing block rules for MelranexDrop-only peers, and allow rules
    /// for the listener.
    /// </summary>
    private void UpdateMeshnetMelranexDropRules(string groupName, bool installBlockingRules, bool installPermissiveRules)
    {
        var fwPolicy = CreateFirewallPolicy();

        var peersMeshnetAndMelranexDrop = new List<IPAddress>();
        var peersMelranexDropOnly = new List<IPAddress>();

        // Splits the peers: those also on remote access get full holes in the block rule, those
        // only on MelranexDrop get a rule of their own.
        AddressHelper.GetAddressIntersectionAndDifference(_peersMeshnetRemoteAccess, _peersMeshnetMelranexDrop,
            peersMeshnetAndMelranexDrop, null, null, peersMelranexDropOnly);

        SetupMelranexDropBlockingRules(groupName, installBlockingRules, fwPolicy, peersMeshnetAndMelranexDrop);
        SetupMelranexDropPeers(groupName, installBlockingRules, peersMelranexDropOnly, fwPolicy);
        SetupMelranexDropPermissiveRules(groupName, installPermissiveRules, fwPolicy);
    }

    private void SetupMelranexDropBlockingRules(string groupName, bool installBlockingRules, INetFwPolicy2 fwPolicy, List<IPAddress> peersMeshnetAndMelranexDrop)
    {
        if (!installBlockingRules)
            return;

        // Only peers present in both lists get a hole here; MelranexDrop-only peers stay inside
        // the blocked range and are handled by SetupMelranexDropPeers.
        MeshnetDefaultBlockExceptPeers(fwPolicy, _ruleNameMeshnetBlock, groupName, peersMeshnetAndMelranexDrop);
        AddRuleToCleanUp(_ruleNameMeshnetBlock);
    }

    private void SetupMelranexDropPeers(string groupName, bool installBlockingRules, List<IPAddress> peersMelranexDropOnly,
        INetFwPolicy2 fwPolicy)
    {
        // With no MelranexDrop-only peers there is nothing to narrow, and empty remote addresses
        // would make the rule apply to every address.
        if (!installBlockingRules || peersMelranexDropOnly.Count == 0)
            return;

        // These block rules and the allow rules from SetupMelranexDropPermissiveRules share
        // _ruleNameMeshnetPassMelranexDropPeers, so one delete by that name clears them all.
        BlockAllTcpUdpIcmpTrafficExceptMelranexDrop(fwPolicy, _ruleNameMeshnetPassMelranexDropPeers, groupName, peersMelranexDropOnly);
        AddRuleToCleanUp(_ruleNameMeshnetPassMelranexDropPeers);
    }

    /// <summary>
    /// Gives the listener process TCP on MELRANEX_DROP_TCP_PORT with every MelranexDrop peer,
    /// including those also on remote access.
    /// </summary>
    private void SetupMelranexDropPermissiveRules(string groupName, bool installPermissiveRules, INetFwPolicy2 fwPolicy)
    {
        if (!installPermissiveRules)
            return;

        MelranexDropAllowPeers(fwPolicy, _ruleNameMeshnetPassMelranexDropPeers, groupName, _processNameMelranexDropListener, _peersMeshnetMelranexDrop);
        AddRuleToCleanUp(_ruleNameMeshnetPassMelranexDropPeers);
    }

    /// <summary>
    /// Rebuilds a meshnet block rule with holes at the given peers. Nothing happens without
    /// installBlockingRules or when no name has been stored, as before any Allow call. The old rule
    /// is deleted first, and when no peers are left no new rule is added.
    /// </summary>
    private void UpdateMeshnetFirewallRules(bool installBlockingRules, string ruleName, string groupName, List<IPAddress> peers)
    {
        if (!installBlockingRules || string.IsNullOrWhiteSpace(ruleName))
        {
            return;
        }

        DeleteFirewallRulesByName(ruleName);

        if (peers.Count <= 0)
            return;

        MeshnetDefaultBlockExceptPeers(CreateFirewallPolicy(), ruleName, groupName, peers);
        AddRuleToCleanUp(ruleName);
    }

    /// <summary>
    /// Rules inside groupName never match, only those in other groups or in none; the image name
    /// comparison ignores case.
    /// </summary>
    private static bool IsLorbeRelBlockedRule(INetFwRule fwRule, string melranexDropListenerProcessImageFileName,
        string groupName)
    {
        return fwRule.Action == NET_FW_ACTION.NET_FW_ACTION_BLOCK
               && !NullableGroupNameEquals(fwRule.Grouping, groupName)
               && string.Equals(fwRule.ApplicationName, melranexDropListenerProcessImageFileName,
                   StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Null and empty count as the same group; otherwise both values must be non-null and equal
    /// ignoring case. For example "Mesh" and "MESH" match, but null and "Mesh" do not.
    /// </summary>
    private static bool NullableGroupNameEquals(string fwRuleGroupValue, string groupName)
    {
        if (string.IsNullOrEmpty(fwRuleGroupValue) && string.IsNullOrEmpty(groupName))
            return true;

        return fwRuleGroupValue != null && groupName != null && fwRuleGroupValue.Equals(groupName, StringComparison.InvariantCultureIgnoreCase);
    }

    private static void MeshnetDefaultBlockExceptPeers(INetFwPolicy2 fwPolicy, string ruleName, string groupName, IEnumerable<IPAddress> peers)
    {
        var startIp = IPAddress.Parse("100.64.0.0");
        var endIp = IPAddress.Parse("100.127.255.255");

        var subnetWithHoles = AddressHelper.ConvertToCommaSeparatedRanges(
            MeshnetHelper.CreateIPv4AddressRangeWithHoles(startIp, peers, endIp));

        MeshnetDefaultBlockExceptPeers(fwPolicy, ruleName, groupName, subnetWithHoles);
    }

    /// <summary>
    /// Adds three inbound block rules under one name against the given peers: all ICMP, all UDP,
    /// and TCP on the ports MeshnetHelper builds from 0–65535 with MELRANEX_DROP_TCP_PORT as the
    /// only hole. TCP to that port is thus the only traffic these rules leave open.
    /// </summary>
    private static void BlockAllTcpUdpIcmpTrafficExceptMelranexDrop(INetFwPolicy2 fwPolicy, string ruleName, string groupName,
        IEnumerable<IPAddress> peers)
    {
        var peersString = AddressHelper.ConvertToCommaSeparatedStrings(peers);

        var portRangesWithHoles = AddressHelper.ConvertToCommaSeparatedRanges(
            MeshnetHelper.CreatePortRangeWithHoles(0, new[] { MeshnetDefines.MELRANEX_DROP_TCP_PORT }, ushort.MaxValue));

        CreateFirewallBlock(fwPolicy
            , ProtocolType.Icmp
            , true
            , null
            , ruleName
            , groupName
            , peersString
            , null);

        CreateFirewallBlock(fwPolicy
            , ProtocolType.Udp
            , true
            , null
            , ruleName
            , groupName
            , peersString
            , null);

        CreateFirewallBlock(fwPolicy
            , ProtocolType.Tcp
            , true
            , null
            , ruleName
            , groupName
            , peersString
            , portRangesWithHoles);
    }

    /// <summary>
    /// The inbound rule needs at least one peer, because CreateNewFirewallRule skips a blank
    /// remote-address string. Outbound is opened to the whole meshnet range whatever the peers.
    /// </summary>
    private static void MeshnetAllowPeers(INetFwPolicy2 fwPolicy, string ruleName, string groupName, List<IPAddress> meshnetPeers)
    {
        if (meshnetPeers.Count > 0)
        {
            var peersMeshnetRemoteAccess = AddressHelper.ConvertToCommaSeparatedStrings(meshnetPeers);

            MeshnetAllowInboundPeers(fwPolicy, ruleName, groupName, peersMeshnetRemoteAccess);
        }

        MeshnetAllowOutboundPeers(fwPolicy, ruleName, groupName, "100.64.0.0-100.127.255.255");
    }

    /// <summary>
    /// Adds nothing when there are no peers. Otherwise it adds inbound and outbound TCP rules on
    /// MELRANEX_DROP_TCP_PORT, limited to the peers and to the listener image.
    /// </summary>
    private static void MelranexDropAllowPeers(INetFwPolicy2 fwPolicy, string ruleName, string groupName,
        string melranexDropListenerProcessImageFileName,
        List<IPAddress> melranexDropPeers)
    {
        if (melranexDropPeers.Count <= 0)
            return;

        var melranexDropPeersIpString = AddressHelper.ConvertToCommaSeparatedStrings(melranexDropPeers);

        MelranexDropAllowInboundPeers(fwPolicy, ruleName, groupName, melranexDropListenerProcessImageFileName,
            melranexDropPeersIpString);

        MelranexDropAllowOutboundPeers(fwPolicy, ruleName, groupName, melranexDropListenerProcessImageFileName,
            melranexDropPeersIpString);
    }

    /// <summary>
    /// Inbound block rule over the given address list, with no protocol, ports or program set on
    /// it.
    /// </summary>
    private static void MeshnetDefaultBlockExceptPeers(INetFwPolicy2 fwPolicy, string ruleName, string groupName,
        string subnetWithHoles)
    {
        var meshnetFirewallRule = CreateNewFirewallRule(true, ruleName, groupName, subnetWithHoles);

        meshnetFirewallRule.Action = NET_FW_ACTION.NET_FW_ACTION_BLOCK;
        meshnetFirewallRule.Enabled = true;

        fwPolicy.Rules.Add(meshnetFirewallRule);
    }

    /// <summary>
    /// Inbound allow for any protocol and program from the given addresses.
    /// </summary>
    private static void MeshnetAllowInboundPeers(INetFwPolicy2 fwPolicy, string ruleName, string groupName,
        string remoteAddresses)
    {
        var newPermissionMeshnetInbound = CreateNewFirewallRule(true, ruleName, groupName, remoteAddresses);
        newPermissionMeshnetInbound.Action = NET_FW_ACTION.NET_FW_ACTION_ALLOW;
        newPermissionMeshnetInbound.Enabled = true;

        fwPolicy.Rules.Add(newPermissionMeshnetInbound);
    }

    /// <summary>
    /// Outbound counterpart of MeshnetAllowInboundPeers; the address string is passed through
    /// unchanged.
    /// </summary>
    private static void MeshnetAllowOutboundPeers(INetFwPolicy2 fwPolicy, string ruleName, string groupName,
        string remoteAddresses)
    {
        var newPermissionMeshnetOutbound = CreateNewFirewallRule(false, ruleName, groupName, remoteAddresses);
        newPermissionMeshnetOutbound.Action = NET_FW_ACTION.NET_FW_ACTION_ALLOW;
        newPermissionMeshnetOutbound.Enabled = true;

        fwPolicy.Rules.Add(newPermissionMeshnetOutbound);
    }

    private static void MelranexDropAllowInboundPeers(INetFwPolicy2 fwPolicy,
        string ruleName, string groupName, string melranexDropListenerProcessImageFileName,
        string remoteAddresses)
    {
        var tcpPort = MeshnetDefines.MELRANEX_DROP_TCP_PORT.ToString();

        CreateFirewallInboundPermission(fwPolicy
            , ProtocolType.Tcp
            , melranexDropListenerProcessImageFileName
            , ruleName
            , groupName
            , remoteAddresses
            , tcpPort);
    }

    /// <summary>
    /// Calls CreateFirewallPermission directly with inboundRule false, so the port lands in
    /// RemotePorts.
    /// </summary>
    private static void MelranexDropAllowOutboundPeers(INetFwPolicy2 fwPolicy, string ruleName, string groupName,
        string melranexDropListenerProcessImageFileName, string remoteAddresses)
    {
        var tcpPort = MeshnetDefines.MELRANEX_DROP_TCP_PORT.ToString();

        CreateFirewallPermission(fwPolicy
            , ProtocolType.Tcp
            , false
            , melranexDropListenerProcessImageFileName
            , ruleName
            , groupName
            , remoteAddresses
            , tcpPort);
    }
}
