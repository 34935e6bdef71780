/*
 * Drives an NDivert leak block from VPN status updates. FixLeaks compares each status and config
 * with the server address, technology, adapter description and provider version it remembered last
 * time. It then enables the block on the first connect, reapplies it when something changed, or,
 * on a plain disconnect, removes it and turns IPv6 back on. A reapply goes through the split
 * tunneling service when that service is active. Each build whitelists apps, adapters, DERP
 * servers and the current VPN server. Separately, the two event handlers keep a UDP firewall rule
 * for the service executable in step with whether meshnet or VPN is on, serialized by an async
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.Network.Firewall;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Events;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.Service.Firewall;
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using LorbeRel.Service.Extensions;
using LorbeRel.Service.Settings;
using LorbeRel.Service.SplitTunneling;
using LorbeRel.Shared;

namespace LorbeRel.Service.Security;

public class LeakGuard : ILeakGuard, IAfterInit, IBeforeShutdown, IOrderedStep,
    IEventHandler<MeshnetStateEvent>,
    IEventHandler<OnNetworkStateChanged>
{
    private readonly ILogger<LeakGuard> _logger;
    private readonly INDivertLeakBlocker _nDivertLeakBlocker;
    private readonly IWhitelistedAppsProvider _whitelistedAppsProvider;
    private readonly SettingsManager _settings;
    private readonly IDerpServersRepository _derpServersRepository;
    private readonly IWhitelistAdaptersProvider _whitelistAdaptersProvider;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IFirewallManagement _firewallManagement;
    private readonly IMeshnetConnector _meshnetConnector;
    private readonly IIpv6LeakBlocker _ipv6LeakBlocker;
    private readonly ISplitTunnelingService _splitTunnelingService;
    /// <summary>
    /// Serializes UpdateServiceFirewallRule so the two event handlers cannot add and delete the
    /// rule at the same time.
    /// </summary>
    private readonly AsyncLock _firewallRuleLock;
    private string _currentAdapterDescription;
    private IVpnConfig? _currentVpnConfig;
    /// <summary>
    /// Becomes true after the first enable on connect and is reset only in the disabled branch of
    /// FixLeaks; it decides whether FixLeaks enables or reapplies.
    /// </summary>
    private bool _leaksExecuted = false;
    /// <summary>
    /// Records the firewall rule state last applied without an exception, so repeated events that
    /// ask for the same state do nothing.
    /// </summary>
    private bool _isServiceWhitelisted;
    /// <summary>
    /// Server address taken from the latest FixLeaks call and appended to the whitelist on every
    /// build; null after a plain disconnect.
    /// </summary>
    private IPAddress? _currentVpnServer;
    /// <summary>
    /// Null until the first connecting call, so that call always counts as a provider version
    /// change.
    /// </summary>
    private string? _lastUsedImplementation;

    public LeakGuard(INDivertLeakBlocker nDivertLeakBlocker,
        IWhitelistedAppsProvider whitelistedAppsProvider,
        SettingsManager settings,
        IDerpServersRepository derpServersRepository,
        IWhitelistAdaptersProvider whitelistAdaptersProvider,
        IVpnConnectionManager vpnConnectionManager,
        IFirewallManagement firewallManagement,
        IMeshnetConnector meshnetConnector,
        ILogger<LeakGuard> logger,
        IIpv6LeakBlocker ipv6LeakBlocker,
        ISplitTunnelingService splitTunnelingService)
    {
        _logger = logger;
        _nDivertLeakBlocker = nDivertLeakBlocker;
        _whitelistedAppsProvider = whitelistedAppsProvider;
        _settings = settings;
        _derpServersRepository = derpServersRepository;
        _whitelistAdaptersProvider = whitelistAdaptersProvider;
        _vpnConnectionManager = vpnConnectionManager;
        _firewallManagement = firewallManagement;
        _meshnetConnector = meshnetConnector;
        _ipv6LeakBlocker = ipv6LeakBlocker;
        _splitTunnelingService = splitTunnelingService;
        _firewallRuleLock = new AsyncLock();
        _currentAdapterDescription = string.Empty;
    }

    public Task OnAfterInit()
    {
        // Clears any block still active when the service starts, so nothing is blocked until a
        // connect arrives.
        CleanupLeakProtection();
        return Task.CompletedTask;
    }

    public Task OnBeforeShutdown(CancellationToken ct)
    {
        CleanupLeakProtection();
        return Task.CompletedTask;
    }

    public async Task FixLeaks(VpnStatus status, IVpnConfig vpnConfig, string vpnProviderVersion = "")
    {
        var stopwatch = Stopwatch.StartNew();

        // While _currentVpnConfig is null the left side is null, so the first call is normally
        // treated as a technology change.
        bool didVpnTechnologyChange = _currentVpnConfig?.VpnTechnology != vpnConfig.VpnTechnology 
                                      || _currentAdapterDescription != vpnConfig.AdapterDescription;

        // Connecting counts as well, so the block goes up before the tunnel is fully established.
        bool vpnIsConnecting = status.State is VpnState.Connecting or VpnState.Connected;

        var vpnIsDisabled = status is { State: VpnState.Disconnected, IsReconnecting: false };
        var didVpnServerChange = vpnIsConnecting && !status.Connection.VpnServerAddress.Equals(_currentVpnServer)
            || status.State == VpnState.Disconnected && status is { IsReconnecting: true, HandoverConnection: not null };

        bool didProviderversionChange = false;
        bool isLorbeRelImplementation = false;
        // The provider version is only tracked while connecting, so a disconnect keeps the last
        // value for comparison.
        if (vpnIsConnecting)
        {
            _logger.LogDebug("checking implementation: {vpnProviderVersion}, previous: {previous}", vpnProviderVersion, _lastUsedImplementation);
            didProviderversionChange = _lastUsedImplementation != vpnProviderVersion;
            isLorbeRelImplementation = vpnProviderVersion == nameof(BrareVan.LorbeRel.LegacyConnection.Services.ModernCalroRioVpnManager);
            _lastUsedImplementation = vpnProviderVersion;
        }

        // These fields are updated before the switch because ReapplyLeakProtection reads
        // _currentVpnConfig and EnableLeakBlockAndSetState reads _currentVpnServer, so any rebuild
        // below already uses the new server and config.
        _currentVpnServer = GetConnectingServer(status);
        _currentVpnConfig = vpnConfig;
        _currentAdapterDescription = vpnConfig.AdapterDescription;
        
        // Cases are tested in order and the first match wins. For example, with the block already
        // applied, a status of Connected, an unchanged non-modern provider and a new server
        // address, the ServerChange case runs.
        switch (_leaksExecuted)
        {
            case false when vpnIsConnecting:
            {
                // IPv6 is switched off before the block is enabled and only switched back on in
                // the disabled branch.
                _ipv6LeakBlocker.ToggleIPv6(false);
                await InterfaceLeakProtectionEnable(vpnConfig, LeakBlockApplyReason.ActiveConnection);
                // This is set even when enabling failed, because InterfaceLeakProtectionEnable
                // logs the exception and does not rethrow it.
                _leaksExecuted = true;
                break;
            }
            // With the ModernCalroRioVpnManager implementation, every connecting or
            // connected call reapplies, even when nothing changed.
            case true when vpnIsConnecting && (didProviderversionChange || isLorbeRelImplementation):
                await ReapplyLeakProtection(LeakBlockApplyReason.ImplementationSwitch);
                break;
            case true when didVpnServerChange:
                await ReapplyLeakProtection(LeakBlockApplyReason.ServerChange);
                break;
            case true when didVpnTechnologyChange:
                await ReapplyLeakProtection(LeakBlockApplyReason.TechnologyChange);
                break;
            // Reached only when no earlier case matched, whatever the value of _leaksExecuted.
            case var _ when vpnIsDisabled:
            {
                DisableNDivertLeakBlock(); //Legacy want to disable the leakblocker
                _ipv6LeakBlocker.ToggleIPv6(true);
                _leaksExecuted = false;
                break;
            }
        }
        
        stopwatch.Stop();
        _logger.LogInformation("FixLeaks took {milliseconds}ms", stopwatch.ElapsedMilliseconds);
    }

    /// <summary>
    /// Returns the handover server during a reconnect, null on a disconnect with no reconnect
    /// pending, and the current connection's server otherwise.
    /// </summary>
    private static IPAddress? GetConnectingServer(VpnStatus status)
    {
        return status is { State: VpnState.Disconnected, IsReconnecting: true, HandoverConnection: not null }
            ? status.HandoverConnection.VpnServerAddress
            : status is { State: VpnState.Disconnected, IsReconnecting: false }
                ? null
                : status.Connection.VpnServerAddress;
    }

    /// <summary>
    /// Each value is only passed through to log messages, to record why the block was applied.
    /// </summary>
    private enum LeakBlockApplyReason
    {
        ActiveConnection,
        TechnologyChange,
        ManualReapply,
        ReapplyOnMeshnetChange,
        ServerChange,
        ImplementationSwitch,
    }

    Task ILeakGuard.ReapplyLeakProtection() {
        // The manual reapply from the interface still does nothing until FixLeaks has stored a
        // config.
        return ReapplyLeakProtection(LeakBlockApplyReason.ManualReapply);
    }

    /// <summary>
    /// Returns false instead of throwing; the callers in this class ignore the result.
    /// </summary>
    public bool DisableNDivertLeakBlock() {
        try {
            _nDivertLeakBlocker.Disable();
            return true;
        } catch (Exception ex) {
            _logger.LogErrorReport(new LeakGuardException("Failed to disable NDivert LeakBlock.", ex), "Failed to disable NDivert LeakBlock");
            return false;
        }
    }

    /// <summary>
    /// A failed status check reads as not enabled, which leads InterfaceLeakProtectionEnable to try
    /// enabling.
    /// </summary>
    public bool IsLeakBlockEnabled() {
        try {
            return _nDivertLeakBlocker.IsEnabled();
        } catch (Exception ex) {
            _logger.LogErrorReport(new LeakGuardException("Failed to check NDivert LeakBlock status.", ex), "Failed to check NDivert LeakBlock status");
            return false;
        }
    }

    // IEventHandler
    public async Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken) {
        // The VPN state is read from the connection manager because the meshnet event carries only
        // the meshnet state.
        var vpnState = _vpnConnectionManager.VpnStatus.State;
        var meshnetState = notification.State;

        // When meshnet turns on while a VPN session exists, the block is rebuilt so its whitelist
        // reflects the change.
        if (meshnetState == MeshnetState.Enabled &&
            vpnState != VpnState.Disconnected) {
            await ReapplyLeakProtection(LeakBlockApplyReason.ReapplyOnMeshnetChange);
        }

        var isVpnEnabled = vpnState.IsEnabled();
        var isMeshnetEnabled = meshnetState.IsEnabled();
        // The service rule is wanted while either meshnet or the VPN is on.
        await UpdateServiceFirewallRule(isMeshnetEnabled || isVpnEnabled).ConfigureAwait(false);
    }

    // IEventHandler
    public async Task Handle(OnNetworkStateChanged notification, CancellationToken cancellationToken) {
        // Only a VPN using the legacy protocol counts toward the rule here.
        bool isLegacyConnection = notification.ConnectionProtocol == VpnProtocol.LEGACY;
        bool isLorbeRelEnabled = isLegacyConnection && notification.VPNState.IsEnabled();
        // Meshnet state is queried because this event reports only network and VPN state.
        var isMeshnetEnabled = (await _meshnetConnector.GetMeshnetState()).IsEnabled();
        await UpdateServiceFirewallRule(isMeshnetEnabled || isLorbeRelEnabled).ConfigureAwait(false);
    }

    private async Task InterfaceLeakProtectionEnable(IVpnConfig vpnConfig, LeakBlockApplyReason changeReason) {
        // An already enabled block is left as it is, so new whitelists take effect only through a
        // reapply.
        if (IsLeakBlockEnabled()) {
            return;
        }

        try {
            await EnableLeakBlockAndSetState(vpnConfig, changeReason);
        } catch (Exception exception) {
            HandleLeakBlockExceptions(exception);
        }
    }

    /// <summary>
    /// Chooses the reported exception type from the split tunneling setting, so failures with it
    /// enabled are reported apart from others.
    /// </summary>
    private void HandleLeakBlockExceptions(Exception e) {
        var isSplitTunnelingEnabled = _settings.GetSplitTunnelingSettings().IsEnabled;
        if (isSplitTunnelingEnabled) {
            _logger.LogErrorReport(new LeakGuardAndSplitException("Failed to enable LeakBlock.", e),
                $"Failed to enable LeakBlock. Split tunneling is enabled: {isSplitTunnelingEnabled}");
        } else {
            _logger.LogErrorReport(new LeakGuardException("Failed to enable LeakBlock.", e),
                $"Failed to enable LeakBlock. Split tunneling is enabled: {isSplitTunnelingEnabled}");
        }
    }

    private async Task ReapplyLeakProtection(LeakBlockApplyReason changeReason) {
        // A null config means FixLeaks has not run yet, so there is nothing to build the block
        // from.
        if (_currentVpnConfig == null) {
            return;
        }

        if (_splitTunnelingService.IsActive) {
            _logger.LogInformation("Reapplying LeakBlock via SplitTunneling workaround, reason: {changeReason}", changeReason);
            // The lambda reads _currentVpnConfig when it runs, not when it is created.
            await _splitTunnelingService.ReapplySplitTunnelingWithAction(() => SafeReapplyLeakProtection(_currentVpnConfig, changeReason));
        } else {
            _logger.LogInformation("Reapplying LeakBlock directly, reason: {changeReason}", changeReason);
            await SafeReapplyLeakProtection(_currentVpnConfig, changeReason);
        }
    }

    /// <summary>
    /// Swallows and logs failures, so a failed reapply never propagates to FixLeaks or to the event
    /// handlers.
    /// </summary>
    private async Task SafeReapplyLeakProtection(IVpnConfig vpnConfig, LeakBlockApplyReason changeReason) {
        try {
            await EnableLeakBlockAndSetState(vpnConfig, changeReason);
        } catch (Exception e) {
            _logger.LogErrorReport(new LeakGuardException("Failed to reapply NDivert LeakBlock", e), "Failed to reapply NDivert LeakBlock");
        }
    }

    /// <summary>
    /// Lets exceptions reach its caller; each caller decides how to log them.
    /// </summary>
    private async Task EnableLeakBlockAndSetState(IVpnConfig vpnConfig, LeakBlockApplyReason changeReason) {
        _logger.LogInformation("Applying LeakBlock, reason: {changeReason}", changeReason);
        var whitelistedApps = _whitelistedAppsProvider.GetWhitelistedApps();
        var whitelistedAdapters = await _whitelistAdaptersProvider.GetWhitelistedAdapters(vpnConfig);

        var derpServers = _derpServersRepository.Get(20);
        // For example, three DERP addresses plus a current server give four entries; with no
        // server only the DERP list is used.
        var whitelistedServers = _currentVpnServer is null
            ? derpServers
            : [.. derpServers, _currentVpnServer];
        bool allowIncoming = _settings.GetAllowIncomingConnection();

        _logger.LogInformation("Whitelisted adapters: {list}", string.Join("; ", whitelistedAdapters));

        // The check skips building the joined strings when debug logging is off.
        if (_logger.IsEnabled(LogLevel.Debug)) {
            _logger.LogDebug("Whitelisted apps: {list}", string.Join("; ", whitelistedApps));
            _logger.LogDebug("DERP servers: {list}", string.Join("; ", derpServers.Select(ip => ip.ToString())));
            _logger.LogDebug("Whitelisted servers: {list}", string.Join("; ", whitelistedServers.Select(ip => ip.ToString())));
            _logger.LogDebug("Allow incoming: {list}", allowIncoming);
        }

        _nDivertLeakBlocker.Enable(whitelistedApps, whitelistedAdapters, whitelistedServers, allowIncoming);
    }

    private void CleanupLeakProtection() {
        _logger.LogInformation("Cleaning up NDivert Leak protection");
        DisableNDivertLeakBlock();
    }

    /// <summary>
    /// Adds or deletes the UDP firewall rule for the service executable; it returns early when the
    /// requested state is already applied.
    /// </summary>
    private async Task UpdateServiceFirewallRule(bool enable) {
        // No cancellation token is used, so a caller waits for any update already in progress.
        using var _ = await _firewallRuleLock.LockAsync(CancellationToken.None).ConfigureAwait(false);
        if (_isServiceWhitelisted == enable) {
            return;
        }
        _logger.LogInformation("Adding lorberel-service firewall rule");
        // The firewall calls add non-fatal errors to this list instead of throwing them.
        var exceptions = new List<Exception>();
        try {
            if (enable) {
                _firewallManagement.EnableFirewallUdpPortsForSpecificExecutable(
                    SandboxAssembliesCache.ExecutablePath,
                    "LorbeRel Meshnet Service",
                    "LorbeRel",
                    exceptions);
            } else {
                _firewallManagement.DeleteFirewallUdpPortsForSpecificExecutable("LorbeRel Meshnet Service", exceptions);
            }

            // Set whenever neither call throws, even if errors were added to the list.
            _isServiceWhitelisted = enable;
        } catch (Exception e) {
            _logger.LogErrorReport(new LeakGuardException("Failed to add lorberel-service firewall rule", e), 
                "Failed to add lorberel-service firewall rule due to unexpected exception");
        }

        // Errors collected in the list are reported together after the attempt; a failure while
        // reporting is ignored.
        if (!exceptions.IsNullOrEmpty()) {
            FirewallExceptionsReporter.Report(
                _logger,
                "Failed to add lorberel-service firewall rule",
                exceptions,
                (message, ex) => new LeakGuardException(message, ex))
                    .SafeIgnore(_logger);
        }
    }

    public int Weight => 20;
}
