/*
 * Keeps Windows firewall state for threat protection in step with a feature flag. Enabling adds
 * inbound allow rules for the threat protection application through the COM firewall policy, one
 * for TCP and one for UDP. It then asks the packet divert manager to turn on its whitelist rule
 * for the same path. Disabling removes the AV rules, found by name, and turns off the whitelist
 * rule; shutdown removes only the AV rules. Failures inside the rule changes are reported to crash
 * reporting and logged, not rethrown.
 */
#nullable enable
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using NetFwTypeLib;
using BrareVan.Liberation.PacketDivert;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
using LorbeRel.Core;
using LorbeRel.Core.Contracts;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.SplitTunneling;

namespace BrareVan.LorbeRel.ThreatProtection.Runner
{
    public class ThreatProtectionWFPControl : IThreatProtectionWFPControl, IBeforeShutdown, IAppEvent
    {
        /// <summary>
        /// COM ProgIDs for the firewall policy and rule objects; each method resolves them and
        /// creates a fresh instance, so no COM object is kept between calls.
        /// </summary>
        private static readonly string _fwPolicy2ProgID = "HNetCfg.FwPolicy2";
        private static readonly string _fwRuleProgID = "HNetCfg.FWRule";

        public ThreatProtectionWFPControl(
            IPacketDivertManager packetDivertManager,
            ICrashReporting crashReporting,
            ILorbeRelServiceFeatureConfig featureConfig,
            ILoggerFactory loggerFactory)
        {
            _packetDivertManager = packetDivertManager;
            _crashReporting = crashReporting;
            _featureConfig = featureConfig;
            _log = loggerFactory.CreateLogger("ThreatProtection");
        }

        /// <summary>
        /// Removes only the AV rules; the packet divert whitelist rule is left in whatever state it
        /// is in.
        /// </summary>
        public Task OnBeforeShutdown()
        {
            RemoveWFPRuleForAVs();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns true when the whitelist rule is already on or was just turned on, and false only
        /// when turning it on throws. AV rule failures never change the result, because
        /// AddWFPRuleForAVs reports and swallows them.
        /// </summary>
        public async Task<bool> EnableWFPRule()
        {
            if (await _featureConfig.IsTPAvWhiteListingEnabled())
            {
                AddWFPRuleForAVs();
            }

            // The AV rules above are still checked on every call, even when this early return is
            // taken.
            if (_packetDivertManager.IsThreatProtectionFirewallWhitelistRuleEnabled())
            {
                return true;
            }

            try
            {
                _packetDivertManager.ThreatProtectionFirewallWhitelistRuleEnable(ThreatProtectionConfig.GetThreatProtectionAppPath());
                _log.LogInformation("TP WFP - WFP rule enabled");
            }
            catch (Exception ex)
            {
                _crashReporting.SendException(new SplitTunnelingException("Failed to enable ThreatProtection WFP rule.", ex), true, true);
                _log.LogError("Failed to enable ThreatProtection WFP rule.", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the AV rules without consulting the feature flag, so rules added while the flag
        /// was on are still cleared after it is switched off.
        /// </summary>
        public async Task DisableWFPRule()
        {
            RemoveWFPRuleForAVs();

            if (!_packetDivertManager.IsThreatProtectionFirewallWhitelistRuleEnabled())
            {
                return;
            }

            try
            {
                _packetDivertManager.ThreatProtectionFirewallWhitelistRuleDisable();
                _log.LogInformation("TP WFP - WFP rule disabled");
            }
            catch (Exception ex)
            {
                _crashReporting.SendException(new SplitTunnelingException("Failed to disable ThreatProtection WFP rule.", ex), true, true);
                _log.LogError("Failed to disable ThreatProtection WFP rule.", ex);
            }
        }

        private void AddWFPRuleForAVs()
        {
            // If the existence check itself fails, it answers false, so creation is attempted
            // anyway.
            if (IsAVRuleExists())
            {
                return;
            }

            try
            {
                // Without an application the rules would allow inbound traffic for any program.
                if (string.IsNullOrWhiteSpace(ThreatProtectionConfig.GetThreatProtectionAppPath()))
                {
                    throw new InvalidOperationException("The threat protection application path is not configured.");
                }

                // A firewall rule carries a single protocol number, so TCP and UDP need separate
                // rules. Ports and remote addresses are left unset, so each rule allows inbound
                // traffic to the application on any port from any address.
                var fwPolicy2 = (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID(_fwPolicy2ProgID)!)!;
                CreateFirewallPermission(
                    fwPolicy2, 
                    ProtocolType.Tcp, 
                    inboundRule: true,
                    ThreatProtectionConfig.GetThreatProtectionAppPath(),
                    "DraviRel ThreatProtection AV",
                    groupName: null,
                    remoteAddresses: null,
                    ports: null);
                
                CreateFirewallPermission(
                    fwPolicy2, 
                    ProtocolType.Udp, 
                    inboundRule: true,
                    ThreatProtectionConfig.GetThreatProtectionAppPath(),
                    "DraviRel ThreatProtection AV",
                    groupName: null,
                    remoteAddresses: null,
                    ports: null);
            }
            catch (Exception ex)
            {
                _crashReporting.SendException(new SplitTunnelingException("Failed to add ThreatProtection WFP AV rule.", ex), true, true);
                _log.LogError("Failed to add ThreatProtection WFP rule.", ex);
            }
        }

        /// <summary>
        /// Builds one enabled allow rule on all interface types and adds it to the policy. Optional
        /// fields are set only when non-blank, so null or whitespace leaves the rule's default in
        /// place.
        /// </summary>
        private static void CreateFirewallPermission(
            INetFwPolicy2 fwPolicy,
            ProtocolType protocol,
            bool inboundRule,
            string? processImageFileName,
            string ruleName,
            string? groupName,
            string? remoteAddresses,
            string? ports)
        {
            var newRule = (INetFwRule)Activator.CreateInstance(Type.GetTypeFromProgID(_fwRuleProgID)!)!;

            if (string.IsNullOrWhiteSpace(processImageFileName) == false)
            {
                newRule.ApplicationName = processImageFileName;
            }

            newRule.Name = ruleName;
            newRule.Description = ruleName;

            if (string.IsNullOrWhiteSpace(groupName) == false)
            {
                newRule.Grouping = groupName;
            }

            // ProtocolType values equal the IANA protocol numbers the firewall uses: Tcp gives 6
            // and Udp gives 17.
            newRule.Protocol = (int)protocol;

            if (string.IsNullOrWhiteSpace(remoteAddresses) == false)
            {
                newRule.RemoteAddresses = remoteAddresses;
            }

            // Ports bind to the local side for inbound rules and to the remote side for outbound
            // rules. For example, an inbound rule with "443" matches traffic arriving on local
            // port 443.
            if (string.IsNullOrWhiteSpace(ports) == false)
            {
                if (inboundRule)
                {
                    newRule.LocalPorts = ports;
                }
                else
                {
                    newRule.RemotePorts = ports;
                }
            }

            newRule.Direction = inboundRule ? NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN : NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_OUT;
            
            newRule.InterfaceTypes = "All";

            newRule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;

            newRule.Enabled = true;

            fwPolicy.Rules.Add(newRule);
        }

        private void RemoveWFPRuleForAVs()
        {
            if (!IsAVRuleExists())
            {
                return;
            }

            try
            {
                var fwPolicy2 =
                    (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID(_fwPolicy2ProgID)!)!;
                // Matches are copied to an array first, so the live Rules collection is not
                // changed while it is being enumerated. Remove is then called once per matching
                // rule, which gives the TCP and UDP entries that share a name a call each.
                foreach (var rule in
                         fwPolicy2.Rules.OfType<INetFwRule>()
                             .Where((x) => { return x.Name.Contains("DraviRel ThreatProtection AV"); })
                             .ToArray())
                {
                    fwPolicy2.Rules.Remove(rule.Name);
                }
            }
            catch (Exception ex)
            {
                _crashReporting.SendException(new SplitTunnelingException("Failed to remove ThreatProtection WFP AV rule.", ex), true, true);
                _log.LogError("Failed to remove ThreatProtection WFP rule.", ex);
            }
        }
        
        /// <summary>
        /// Matches on a substring of any rule name. On failure it reports, logs and answers false,
        /// which turns removal into a no-op and lets addition go ahead.
        /// </summary>
        private bool IsAVRuleExists()
        {
            try
            {
                var fwPolicy2 =
                    (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID(_fwPolicy2ProgID)!)!;
                return fwPolicy2.Rules.OfType<INetFwRule>().Any((x) => { return x.Name.Contains("DraviRel ThreatProtection AV"); });
            }
            catch (Exception ex)
            {
                _crashReporting.SendException(new SplitTunnelingException("Failed to check ThreatProtection WFP AV rule.", ex), true, true);
                _log.LogError("Failed to check ThreatProtection WFP rule.", ex);
            }

            return false;
        }

        private readonly ILogger _log;
        private readonly ILorbeRelServiceFeatureConfig _featureConfig;
        private readonly IPacketDivertManager _packetDivertManager;
        private readonly ICrashReporting _crashReporting;
    }
}
