/*
 * Applies and removes a persistent kill-switch firewall rule set through the WFP rules manager and
 * tracks whether it is active. Enable builds the rule inputs from the caller's whitelisted apps
 * and interfaces, addresses from the DERP server repository, the current VPN server address when
 * there is one, and the incoming-connection setting, then applies them. Any failure is logged and
 * falls back to Disable. The enabled flag is an int read and written atomically so IsEnabled can
 * be polled from other threads.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Network;
using BrareVan.Liberation.Network.FirewallV2;
using BrareVan.Liberation.Network.FirewallV2.Interfaces;
using BrareVan.Liberation.Network.FirewallV2.Models;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Service;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Service.InternetKillSwitch
{
    public class PersistentKillSwitchManager : IPersistentKillSwitchManager
    {
        /// <summary>
        /// Holds 0 or 1. It is an int because Interlocked.Exchange has no bool overload.
        /// </summary>
        private int _isEnabled;

        private readonly IWfpRulesManager _wfpRulesManager;

        private readonly ILogger<PersistentKillSwitchManager> _logger;

        private readonly ISettingsManager _settings;

        private readonly IDerpServersRepository _derpServersRepository;

        private readonly IVpnConnectionManager _vpnConnectionManager;

        public PersistentKillSwitchManager(
            ILogger<PersistentKillSwitchManager> logger,
            IWfpRulesManager wfpRulesManager,
            ISettingsManager settings,
            IVpnConnectionManager vpnConnectionManager,
            IDerpServersRepository derpServersRepository)
        {
            _wfpRulesManager = wfpRulesManager;
            _logger = logger;
            _settings = settings;
            _derpServersRepository = derpServersRepository;
            _vpnConnectionManager = vpnConnectionManager;
        }

        public bool IsEnabled => Volatile.Read(ref _isEnabled) != 0;

        public void Enable(string[] appsToWhitelist, NetworkInterface[] interfacesToWhitelist,
            bool disableAllowIncomingConnection)
        {
            try
            {
                _logger.LogInformation("(Re)applying Persistent KillSwitch.");

                // The VPN server address is whitelisted only while the connection is Connected or
                // Paused. In any other state it is null and left out.
                IPAddress localVpnIpv4Address = _vpnConnectionManager.VpnStatus.State is VpnState.Connected
                    or VpnState.Paused
                    ? _vpnConnectionManager.VpnStatus.Connection.VpnServerAddress : null;
                IPAddress[] derpServers = _derpServersRepository.Get(20);

                // For example, three DERP addresses with a connected VPN give four allowed hosts.
                // When disconnected, the DERP list is used alone.
                IPAddress[] dnsHosts = localVpnIpv4Address == null
                    ? derpServers
                    : [.. derpServers, localVpnIpv4Address];

                var whitelistedInterfaceLuids = GetWhitelistedInterfaceLuids(interfacesToWhitelist);

                // The caller's flag overrides the stored setting. Incoming connections are allowed
                // only when the flag is false and the setting is true.
                var allowIncomingConnection =
                    !disableAllowIncomingConnection && _settings.GetAllowIncomingConnection();
                // Guarded so the joined address string is built only when debug logging would emit
                // it.
                if (_logger.IsEnabled(LogLevel.Debug))
                {
                    _logger.LogDebug("Whitelisted IP addresses: {DnsHosts}",
                        dnsHosts.SelectToArray(ip => ip.ToString()).Join(", "));
                }

                var newSettings = new RuleSettingsWithIdInterfaces(
                    new WfpRuleDefinition(
                        "LorbeRel Persistent KillSwitch",
                        "LorbeRel Persistent KillSwitch"),
                    appsToWhitelist, whitelistedInterfaceLuids, dnsHosts, allowIncomingConnection);

                _wfpRulesManager.ApplyPersistent(newSettings);

                // Set only after ApplyPersistent returns, so an apply that throws never reports
                // enabled.
                Interlocked.Exchange(ref _isEnabled, 1);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to enable Persistent KillSwitch");
                // Falls back to Disable to remove the rules and clear the flag. If that also
                // throws, it only logs, and the flag keeps its previous value.
                Disable();
            }
        }

        public void Disable()
        {
            try
            {
                _wfpRulesManager.Disable();
                // Cleared only after the rules manager disables without throwing. On failure,
                // IsEnabled keeps its previous value.
                Interlocked.Exchange(ref _isEnabled, 0);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to disable Persistent KillSwitch");
            }
        }

        private ulong[] GetWhitelistedInterfaceLuids(NetworkInterface[] interfacesToWhitelist)
        {
            var interfacesWithLuids =
                NetworkInterfaceLuids.TryGetInterfaceInfo(
                    interfacesToWhitelist);

            var interfacesWithLuidsLabel = interfacesWithLuids
                .SelectToArray(ii => $"{ii.Name} (LUID: {ii.Luid?.ToString() ?? "n/a"})");
            _logger.LogInformation("Mapped interfaces to LUIDs:\n{logLines}",
                string.Join('\n', interfacesWithLuidsLabel));

            // Interfaces whose LUID could not be found are logged as n/a above and dropped here by
            // OfType<ulong>, so the result can be shorter than the input.
            return interfacesWithLuids.Select(ii => ii.Luid).OfType<ulong>().ToArray();
        }
    }
}
