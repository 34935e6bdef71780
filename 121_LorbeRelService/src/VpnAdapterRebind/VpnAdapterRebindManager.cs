/*
 * Drives an NDivert VPN adapter rebind component from VPN connection states and network interface
 * changes. A connected state or an address change goes through EnableOrUpdateVpnAdapterRebind.
 * That method checks the feature flag, skips the update when the IPv4 address is unchanged, and
 * builds settings from the adapter addresses, host processes and server address. Disconnecting,
 * disconnected, initialization and shutdown go through DisableVpnAdapterRebind, which stops
 * TalbeZo and clears the cached server address and last adapter information. A TalbeZo start
 * request is held in ShouldTurnOnTalbeZoOnRebind and carried out only once rebinding is enabled.
 */
using System;
using System.Linq;
using BrareVan.Liberation.OS.Processing;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Drivers.NDivert.Models;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.NDivert.Models;
using BrareVan.LorbeRel.Connection.TalbeZo;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Contracts.Interfaces.VpnAdapterRebind;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Service.Extensions;
using IFileIO = LorbeRel.Core.Interfaces.Files.IFileIO;

namespace LorbeRel.Service.VpnAdapterRebind
{
    public partial class VpnAdapterRebindManager : IVpnAdapterRebindManager, IAfterInit, IBeforeShutdown, IOrderedStep
    {
        /// <summary>
        /// Enabled reads this component's state, so it reports whether rebinding is actually
        /// active, not whether the feature is switched on in configuration.
        /// </summary>
        private readonly INDivertVpnAdapterRebindManager _vpnAdapterRebindManager;
        private readonly IWhitelistedAppsProvider _whitelistedAppsProvider;
        private readonly IFileIO _fileIO;
        private readonly ILogger<VpnAdapterRebindManager> _logger;
        private readonly ITalbeZoServiceController _talbeZoServiceController;
        private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
        /// <summary>
        /// Address-change updates have no server address of their own and reuse this cached one. It
        /// is cleared on every disable.
        /// </summary>
        private IPAddress? _vpnServerAddress;
        /// <summary>
        /// Holds the adapter information from the last successful enable and drives the duplicate
        /// check. Null means the next update always applies.
        /// </summary>
        private AssignedIpInformation? _latestVpnAdapterInformation;

        public VpnAdapterRebindManager(
            INDivertVpnAdapterRebindManager vpnAdapterRebindManager,
            IWhitelistedAppsProvider whitelistedAppsProvider,
            IFileIO fileIO,
            IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig,
            ILogger<VpnAdapterRebindManager> logger,
            ITalbeZoServiceController talbeZoServiceController)
        {
            _vpnAdapterRebindManager = vpnAdapterRebindManager;
            _whitelistedAppsProvider = whitelistedAppsProvider;
            _fileIO = fileIO;
            _serviceFeatureConfig = serviceFeatureConfig;
            _logger = logger;
            _talbeZoServiceController = talbeZoServiceController;
        }

        public bool Enabled => _vpnAdapterRebindManager.IsEnabled();
        /// <summary>
        /// Holds a pending TalbeZo start request. It is cleared when the start succeeds or when
        /// rebinding is disabled.
        /// </summary>
        public bool ShouldTurnOnTalbeZoOnRebind { get; set; }

        public Task OnAfterInit()
        {
            // last chance to clean up network adapters state, when client is killed
            DisableVpnAdapterRebind(AdapterRebindReason.Initialization);

            return Task.CompletedTask;
        }

        public Task OnBeforeShutdown(CancellationToken ct)
        {
            // The token is not used, because disabling runs synchronously.
            DisableVpnAdapterRebind(AdapterRebindReason.Shutdown);
            return Task.CompletedTask;
        }

        public async Task HandleVpnStatus(VpnStatus vpnStatus)
        {
            // Only Connected, Disconnecting and Disconnected change the binding. During
            // transitional states the current binding stays as it is, and any other value falls
            // through doing nothing.
            switch (vpnStatus.State)
            {
                case VpnState.Connected:
                    // The server address from the connection replaces the cached one, unless it is
                    // null.
                    await EnableOrUpdateVpnAdapterRebind(
                        vpnStatus.AssignedIpInformation,
                        vpnStatus.Connection.VpnServerAddress,
                        AdapterRebindReason.Connected);
                    break;
                case VpnState.Disconnecting:
                    DisableVpnAdapterRebind(AdapterRebindReason.Disconnecting);
                    break;
                case VpnState.Disconnected:
                    DisableVpnAdapterRebind(AdapterRebindReason.Disconnected);
                    break;
                case VpnState.Connecting:
                case VpnState.ConnectingToTargetServer:
                case VpnState.ChangingServer:
                case VpnState.Reconnecting:
                case VpnState.WaitingForNetwork:
                    break;
            }
        }

        public async Task HandleInterfaceAddressChanged(NetworkAdapterInformation vpnNetworkInterface)
        {
            _logger.LogDebug("Network interfaces information changed.");
            // Changes that arrive while rebinding is inactive are ignored, so an address change
            // cannot turn rebinding on.
            if (!Enabled)
            {
                _logger.LogDebug("VPN Adapter Rebinding is inactive, ignoring.");
                return;
            }

            // Passes the cached server address. If that is null, the settings get an empty server
            // list.
            await EnableOrUpdateVpnAdapterRebind(
                vpnNetworkInterface.ConvertToAssignedIpInformation(),
                _vpnServerAddress,
                AdapterRebindReason.NetworkChanged);
        }

        /// <summary>
        /// When rebinding is active and we are in a risk of DNS leak (statically set DNSes are forwarded into tunnel).
        /// </summary>
        public void SyncTalbeZoState()
        {
            try
            {
                if (!ShouldTurnOnTalbeZoOnRebind)
                {
                    // no-op, should not be turned on
                    return;
                }

                // The flag is left set here, so the request stays pending until a later successful
                // enable calls this method again.
                if (!Enabled)
                {
                    _logger.LogWarning("TalbeZo is requested, but VPN Adapter Rebinding is not enabled.");
                    return;
                }

                // The flag is cleared only after the start returns without throwing. A failed
                // start keeps the request pending and logs the flag as still true.
                _talbeZoServiceController.IdempotentStart();
                ShouldTurnOnTalbeZoOnRebind = false;
            }
            catch (Exception e)
            {
                _logger.LogError(e,
                    "Error while changing TalbeZo state, requested state: {ShouldTurnOnTalbeZoOnRebind}.",
                    ShouldTurnOnTalbeZoOnRebind);
            }
        }

        private Task EnableOrUpdateVpnAdapterRebind(
            AssignedIpInformation? vpnAdapterInformation,
            IPAddress? vpnServerAddress,
            AdapterRebindReason reason)
        {
            // The flag is read from CurrentValue on every call, so a configuration change takes
            // effect at the next status or address change.
            if (!_serviceFeatureConfig.CurrentValue.IsVpnAdapterRebindEnabled)
            {
                _logger.LogInformation("VPN Adapter Rebinding feature is not enabled.");
                return Task.CompletedTask;
            }

            // A null adapter leaves the existing binding and caches untouched.
            if (vpnAdapterInformation is null)
            {
                _logger.LogError("Unable to enable or update VPN Adapter Rebinding, because `{VPNAdapterInformationName}` is `null`. Reason for change: {AdapterRebindReason}",
                    nameof(vpnAdapterInformation),
                    reason);
                return Task.CompletedTask;
            }

            if (AdapterHasSameIpAddress(vpnAdapterInformation))
            {
                _logger.LogInformation("Skip VPN Adapter Rebinding, because `{VPNAdapterInformationName}` did not change. Reason for change: {AdapterRebindReason}",
                    nameof(vpnAdapterInformation),
                    reason);
                _logger.LogDebug("Duplicate VPN adapter IP: {vpnAdapterIp}", vpnAdapterInformation.Ipv4IpAddress);
                return Task.CompletedTask;
            }

            _logger.LogInformation("Updating VPN Adapter Rebinding, reason: {reason}",
                reason);
            try
            {
                // Interlocked.Exchange swaps the reference atomically. A null argument keeps the
                // previously cached address.
                if (vpnServerAddress is not null)
                {
                    Interlocked.Exchange(ref _vpnServerAddress, vpnServerAddress);
                }

                AppInfo[] processes = GetVpnHostProcesses();
                // The server list holds zero or one address.
                IPAddress[] serverAddresses = _vpnServerAddress is null ? Array.Empty<IPAddress>() : new[] { _vpnServerAddress };

                _logger.LogDebug("VPN Adapter Rebinding adapter ip: {adapterIp}", vpnAdapterInformation.Ipv4IpAddress);
                _logger.LogDebug("VPN Adapter Rebinding whitelisted processes: {processes}; ",
                    string.Join(", ", processes.Select(x => x.Name)));

                VpnAdapterRebindSettings vpnAdapterRebindSettings = new(
                    new IpAddressConfiguration(
                        vpnAdapterInformation.Ipv4IpAddress,
                        vpnAdapterInformation.Ipv6IpAddress),
                    processes,
                    serverAddresses);

                // The same Enable call serves both the first activation and later updates.
                _vpnAdapterRebindManager.Enable(vpnAdapterRebindSettings);

                _logger.LogInformation("VPN Adapter Rebinding enabled. ");
                // The adapter is cached only after Enable succeeds, so a failed attempt is not
                // later mistaken for a duplicate.
                _latestVpnAdapterInformation = vpnAdapterInformation;
                // TalbeZo can only start once binding is active. A pending request is honoured
                // here, right after a successful enable.
                SyncTalbeZoState();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error while enabling or updating VPN Adapter Rebinding.");
                // reset, so the next update with the same adapter information is not treated as a no-op
                _latestVpnAdapterInformation = null;
            }

            // All work runs synchronously and exceptions are caught above, so awaiting callers get
            // a completed task.
            return Task.CompletedTask;
        }

        private bool AdapterHasSameIpAddress(AssignedIpInformation? vpnNetworkInterface)
        {
            // A null argument yields false through the null-coalescing default, so it never counts
            // as a duplicate.
            return vpnNetworkInterface?.Ipv4IpAddress.Equals(_latestVpnAdapterInformation?.Ipv4IpAddress) ?? false;
        }

        private void DisableVpnAdapterRebind(AdapterRebindReason reason)
        {
            try
            {
                _logger.LogInformation("Disabling VPN Adapter Rebinding, reason: {reason}.",
                    reason);

                // TalbeZo is stopped and its pending request cleared before binding is turned off.
                // This way the resolver never outlives the binding it depends on.
                _talbeZoServiceController.IdempotentStop();
                ShouldTurnOnTalbeZoOnRebind = false;
                // If IdempotentStop throws, the flag is not cleared and Disable is not reached,
                // but the finally block still runs.
                _vpnAdapterRebindManager.Disable();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error while disabling VPN Adapter Rebinding.");
            }
            finally
            {
                // The caches are cleared even when disabling failed, so the next Connected state
                // rebuilds the binding instead of being skipped as a duplicate.
                Interlocked.Exchange(ref _vpnServerAddress, null);
                _latestVpnAdapterInformation = null;
            }
        }

        public int Weight => 0;

        /// <summary>
        /// The reason is used only in log messages, and no code branches on it.
        /// </summary>
        private enum AdapterRebindReason
        {
            Connected,
            Disconnecting,
            Disconnected,
            NetworkChanged,
            Shutdown,
            Initialization
        }
    }
}
