/*
 * Runs the app's exit sequence. It first learns whether a system scan is running, then asks for
 * confirmation when a scan is running or closing would drop an active VPN connection. After that
 * it stops the scan, disconnects the VPN, disables meshnet and shuts the application down. Scan
 * state and the disconnect decision are computed once and reused by confirmation and teardown, so
 * both act on the same snapshot. Scan query failures are logged rather than thrown, so they cannot
 * block shutdown.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Settings;
using System;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Services;

internal class StayConnectedToVpnManager : IStayConnectedToVpnManager
{
    /// <summary>
    /// Each scan query, both the state check and the stop request, gets its own token source with
    /// this timeout.
    /// </summary>
    private static readonly TimeSpan _systemScanQueryTimeout = TimeSpan.FromSeconds(4.0);

    private readonly IMeshnetService _meshnetService;

    private readonly ILifeCycleManager _lifeCycleManager;

    private readonly IStayConnectedToVpnPromptService _stayConnectedToVpnService;

    private readonly IVpnConnectionStateService _vpnConnectionStateService;

    private readonly IEventFacade _eventFacade;

    private readonly IAutoConnector _autoConnector;

    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    private readonly IQuerySource _querySource;

    private readonly ILogger<StayConnectedToVpnManager> _logger;

    public StayConnectedToVpnManager(
        IMeshnetService meshnetService, 
        ILifeCycleManager lifeCycleManager, 
        IStayConnectedToVpnPromptService stayConnectedToVpnService, 
        IVpnConnectionStateService vpnConnectionStateService, 
        IEventFacade eventFacade, 
        IAutoConnector autoConnector, 
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig, 
        IQuerySource querySource, 
        ILogger<StayConnectedToVpnManager> logger)
    {
        _meshnetService = meshnetService;
        _lifeCycleManager = lifeCycleManager;
        _stayConnectedToVpnService = stayConnectedToVpnService;
        _vpnConnectionStateService = vpnConnectionStateService;
        _eventFacade = eventFacade;
        _autoConnector = autoConnector;
        _featureConfig = featureConfig;
        _querySource = querySource;
        _logger = logger;
    }

    public async Task ShutdownApp()
    {
        bool isScanRunning = await IsScanRunning();
        bool vpnConnected = _vpnConnectionStateService.IsActive;
        bool vpnPopupEnabled = _featureConfig.CurrentValue.IsVpnStayConnectedPopupEnabled;
        // The VPN is disconnected on exit only when it is active and either a scan is running or
        // the stay-connected popup feature is on; for example, an active VPN with no scan and the
        // popup disabled gives false, so the VPN stays connected.
        bool disconnectsVpn = vpnConnected && (isScanRunning || vpnPopupEnabled);

        _logger.LogInformation(
            "Shutting down. Vpn active: {VpnState}, Vpn popup enabled: {VpnPopup}, system scan running: {ScanRunning}",
            vpnConnected,
            vpnPopupEnabled,
            isScanRunning);

        // Returning here leaves everything untouched: no navigation, no scan stop, no disconnect.
        if (!await ConfirmShutdown(isScanRunning, vpnConnected, disconnectsVpn))
        {
            _logger.LogInformation("Shutdown canceled by the user");
            return;
        }

        await _stayConnectedToVpnService.NavigateToClose();
        if (isScanRunning)
        {
            await StopSystemScan();
        }
        if (disconnectsVpn)
        {
            await DisconnectVpn();
        }
        await DisableMeshnetAndShutdown();
    }
    /// <summary>
    /// A running scan takes precedence: its own dialog is shown, told whether the VPN is connected,
    /// and the stay-connected dialog is skipped. Otherwise that dialog appears only when the VPN
    /// will be disconnected, after ShowShell is published; with nothing at stake it confirms
    /// without asking.
    /// </summary>
    private async Task<bool> ConfirmShutdown(bool isScanRunning, bool isVpnConnected, bool disconnectsVpn)
    {
        if (isScanRunning)
        {
            return await _stayConnectedToVpnService.ConfirmCloseDuringSystemScan(isVpnConnected);
        }
        if (disconnectsVpn)
        {
            await _eventFacade.Publish(new ShowShell());
            return await _stayConnectedToVpnService.ShowStayConnectedToVpnDialog();
        }
        return true;
    }

    /// <summary>
    /// Any exception from the query, including the InvalidOperationException the callback builds
    /// from a PipeError, counts as no scan running, which skips the scan dialog and the stop step.
    /// </summary>
    private async Task<bool> IsScanRunning()
    {
        try
        {
            using CancellationTokenSource tokenSource = new CancellationTokenSource(_systemScanQueryTimeout);
            return await _querySource.Query<IsSystemScanRunning, bool>(default, (PipeError error) => new InvalidOperationException("System scan state query failed", error.LastException), tokenSource.Token);
        }
        catch (Exception exception)
        {
            _logger.LogWarning(exception, "Could not find out whether a system scan is running, skip its popup");
            return false;
        }
    }

    private async Task StopSystemScan()
    {
        _logger.LogInformation("Stopping system scan");
        try
        {
            using CancellationTokenSource tokenSource = new CancellationTokenSource(_systemScanQueryTimeout);
            // The boolean result is discarded; a failed or timed-out stop is only logged and
            // shutdown continues.
            await _querySource.Query<StopRunningSystemScan, bool>(default, (PipeError error) => new InvalidOperationException("System scan stop query failed", error.LastException), tokenSource.Token);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Could not stop the system scan before shutting down");
        }
    }

    private async Task DisconnectVpn()
    {
        _logger.LogInformation("Trying to shut down. Disconnecting VPN with origin 'TrayPopup'");
        // Auto-connecting is stopped before a LegacyDisconnectRequested with the TrayPopup origin
        // is published; UserConnectionIntentSettingUpdater handles this event type.
        _autoConnector.StopAutoConnecting();
        DisconnectAnalyticsData analyticsData = new DisconnectAnalyticsData
        {
            Origin = DisconnectOrigin.TrayPopup
        };
        await _eventFacade.Publish(new LegacyDisconnectRequested(analyticsData));
    }

    private async Task DisableMeshnetAndShutdown()
    {
        // Meshnet disabling is awaited before the life-cycle manager is told to shut the app down.
        await _meshnetService.DisableMesh("Shutdown app");
        _lifeCycleManager.ShutdownApp();
    }
}
