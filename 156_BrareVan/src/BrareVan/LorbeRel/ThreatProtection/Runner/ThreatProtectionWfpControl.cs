/*
 * Manages inbound Windows Firewall allow rules for the threat-protection application through the
 * firewall COM policy, and separately switches whitelist layers in the packet-divert driver. The
 * constructor registers handlers so that enable and disable commands on the command target run the
 * same add and remove paths as direct calls. Shutdown removes the rules and then unregisters both
 * handlers. Adding and removing first check whether a rule with the shared name exists, so
 * repeated commands do no extra work. Each Task-returning method finishes synchronously.
 */
#nullable enable
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NetFwTypeLib;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.PacketDivert;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Commands;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.ThreatProtection.Runner;

/// <summary>
/// Adds and removes inbound allow rules for the threat-protection program in response to pipe
/// commands and calls, and switches the driver's threat-protection layers; every failure is logged
/// and never thrown to the caller.
/// </summary>
public class ThreatProtectionWfpControl : IThreatProtectionWfpControl, IBeforeShutdown
{
    /// <summary>
    /// Both the name and the description of each created rule. The presence check and removal find
    /// rules only by this name, so renaming it would leave rules created under the old name in
    /// place.
    /// </summary>
    private const string ThreatProtectionAntivirusFirewallRuleName = "DraviRel ThreatProtection AV";
    private const string FwPolicy2ProgID = "HNetCfg.FwPolicy2";
    private const string FwRuleProgID = "HNetCfg.FWRule";
    /// <summary>
    /// Firewall interface-type string that applies the rule to every interface type.
    /// </summary>
    private const string FirewallRuleInterfaceTypes = "All";

    private readonly ILogger _logger;
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
    private readonly ICommandTarget _commandTarget;
    private readonly IPacketDivertManager _packetDivertManager;

    public ThreatProtectionWfpControl(
        IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig,
        ILogger<ThreatProtectionWfpControl> logger,
        ICommandTarget commandTarget,
        IPacketDivertManager packetDivertManager)
    {
        _serviceFeatureConfig = serviceFeatureConfig;
        _logger = logger;
        _commandTarget = commandTarget;
        _packetDivertManager = packetDivertManager;

        // The command payload and the second argument are ignored, so a command behaves exactly
        // like calling the public method.
        _commandTarget.Add<EnableThreatProtectionWfpRule>((c, _) => EnableWfpRule());
        _commandTarget.Add<DisableThreatProtectionWfpRule>((c, _) => DisableWfpRule());
    }

    public Task OnBeforeShutdown()
    {
        // Failures are logged inside this call and never thrown, so the handlers are still
        // unregistered afterwards.
        RemoveWfpRuleForAvs();
        _commandTarget.Remove<EnableThreatProtectionWfpRule>();
        _commandTarget.Remove<DisableThreatProtectionWfpRule>();
        return Task.CompletedTask;
    }

    public Task EnableWfpRule()
    {
        AddWfpRuleForAvs();

        return Task.CompletedTask;
    }

    public Task DisableWfpRule()
    {
        RemoveWfpRuleForAvs();

        return Task.CompletedTask;
    }

    /// <summary>
    /// False only when the driver refuses; the layers let the threat-protection program through.
    /// </summary>
    public Task<bool> EnableThreatProtectionLayers()
    {
        try
        {
            // The path is read at call time inside the try block, so an exception from reading the
            // path also results in false after logging.
            _packetDivertManager.ThreatProtectionFirewallWhitelistRuleEnable(ThreatProtectionConfig.GetThreatProtectionAppPath());
            return Task.FromResult(true);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(
                new ThreatProtectionWfpException("Failed to enable ThreatProtection layers.", exception),
                "Failed to enable ThreatProtection layers");
            return Task.FromResult(false);
        }
    }

    public Task DisableThreatProtectionLayers()
    {
        try
        {
            // Errors are logged and swallowed, so callers get a completed task either way and
            // cannot tell whether the layers were switched off.
            _packetDivertManager.ThreatProtectionFirewallWhitelistRuleDisable();
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(
                new ThreatProtectionWfpException("Failed to disable ThreatProtection layers.", exception),
                "Failed to disable ThreatProtection layers");
        }

        return Task.CompletedTask;
    }

    private void AddWfpRuleForAvs()
    {
        // A failed check returns false, so an add is still attempted and any failure it hits is
        // logged separately.
        if (IsThreatProtectionAntivirusFirewallRuleActive())
        {
            return;
        }

        try
        {
            var fwPolicy = GetFirewallPolicy();

            // Creates one rule per protocol because a rule holds a single protocol number. Both
            // rules share the name, so the check and removal treat them as a pair.
            CreateFirewallPermission(fwPolicy, ProtocolType.Tcp);
            CreateFirewallPermission(fwPolicy, ProtocolType.Udp);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(
                new ThreatProtectionWfpException("Failed to add ThreatProtection WFP AV rule.", exception),
                "Failed to add ThreatProtection WFP rule");
        }
    }

    /// <summary>
    /// Creates a fresh rule COM object from its ProgID, fills it in and adds it to the policy. If
    /// the ProgID cannot be resolved, or the object is not an INetFwRule, an
    /// InvalidOperationException is thrown and the caller catches it.
    /// </summary>
    private static void CreateFirewallPermission(INetFwPolicy2 fwPolicy, ProtocolType protocol)
    {
        var ruleType = Type.GetTypeFromProgID(FwRuleProgID);
        if (ruleType is null)
        {
            throw new InvalidOperationException("Failed to get the Type of a firewall rule.");
        }

        if (Activator.CreateInstance(ruleType) is not INetFwRule fwRule)
        {
            throw new InvalidOperationException("Failed to create firewall rule.");
        }

        ConfigureFirewallRule(protocol, fwRule);

        // The firewall applies the rule only at this step, and a rule whose configuration threw
        // never reaches it.
        fwPolicy.Rules.Add(fwRule);
    }

    private static void ConfigureFirewallRule(ProtocolType protocol, INetFwRule fwRule)
    {
        fwRule.Name = fwRule.Description = ThreatProtectionAntivirusFirewallRuleName;
        // ProtocolType values equal IP protocol numbers: Tcp gives 6 and Udp gives 17.
        fwRule.Protocol = (int)protocol;
        fwRule.Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
        fwRule.InterfaceTypes = FirewallRuleInterfaceTypes;
        fwRule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
        fwRule.Enabled = true;

        var threatProtectionAppPath = ThreatProtectionConfig.GetThreatProtectionAppPath();
        // With no usable path the rule is not created, since without an application it would allow
        // inbound traffic for any program.
        if (string.IsNullOrWhiteSpace(threatProtectionAppPath))
        {
            throw new InvalidOperationException("The threat protection application path is not configured.");
        }

        fwRule.ApplicationName = threatProtectionAppPath;
    }

    private void RemoveWfpRuleForAvs()
    {
        // Skips the COM removal entirely when no rule name contains the constant, including when
        // the check itself failed.
        if (!IsThreatProtectionAntivirusFirewallRuleActive())
        {
            return;
        }

        try
        {
            var fwPolicy = GetFirewallPolicy();
            // Matching here uses the exact name, ignoring case. ToArray builds the list first, so
            // the collection is not being enumerated while rules are removed from it.
            var rulesForRemoval = fwPolicy.Rules
                .OfType<INetFwRule>()
                .Where(r => r.Name.EqualsIgnoringCase(ThreatProtectionAntivirusFirewallRuleName))
                .ToArray();

            foreach (var r in rulesForRemoval)
            {
                // Removes by name, so there is one call per matched rule, each using the shared
                // name.
                fwPolicy.Rules.Remove(r.Name);
            }
        }
        catch (FileNotFoundException fnfException)
        {
            // A FileNotFoundException during lookup or removal is taken to mean the rule is
            // already gone and is logged as a warning, not as an error.
            _logger.LogWarningForReport(fnfException, "The ThreatProtection WFP AV rule has already been removed");
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(
                new ThreatProtectionWfpException("Failed to remove ThreatProtection WFP AV rule.", exception),
                "Failed to remove ThreatProtection WFP AV rule.");
        }
    }

    private bool IsThreatProtectionAntivirusFirewallRuleActive()
    {
        try
        {
            var firewallPolicy = GetFirewallPolicy();
            // Case-sensitive substring match, so a name with extra text around the constant also
            // counts as present.
            return firewallPolicy.Rules
                .OfType<INetFwRule>()
                .Any(x => x.Name.Contains(ThreatProtectionAntivirusFirewallRuleName));
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(
                new ThreatProtectionWfpException("Failed to check for ThreatProtection WFP AV rule.", exception),
                "Failed to check for ThreatProtection WFP AV rule");
            // A failure here reads as "not present", which lets an add proceed and makes a removal
            // return early.
            return false;
        }
    }

    private static INetFwPolicy2 GetFirewallPolicy()
    {
        // Creates a new policy object from its ProgID on every call; no instance is kept between
        // operations.
        var policyType = Type.GetTypeFromProgID(FwPolicy2ProgID);
        if (policyType is null)
        {
            throw new InvalidOperationException("Failed to get the Type of a firewall rule. Policy 2.");
        }

        if (Activator.CreateInstance(policyType) is not INetFwPolicy2 fwPolicy)
        {
            throw new InvalidOperationException("Failed to create firewall policy instance.");
        }

        return fwPolicy;
    }
}
