/*
 * Restores the last VPN connection after it seems to have dropped without the user asking. Each
 * call to CheckUnexpectedConnectionDrop first checks the shared feature flag, then evaluates a
 * chain of conditions in DidConnectionUnexpectedlyDrop. Consecutive positive results raise
 * _counter, and any negative result resets it to zero. From the second consecutive detection on,
 * the check logs a warning, sends a developer analytics event and asks the restore service to
 * reconnect. Because _counter persists between calls, the same instance has to be reused from one
 * check to the next.
 */
using LorbeRel.Core.Models.Vpn;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace BrareVan.LorbeRel.Vpn.Services;

public class VpnConnectionDropFailsafe : IVpnConnectionDropFailsafe
{
    private const string DeveloperAnalyticsFailsafeMessage = "Connection drop detected";
    private readonly ILogger<VpnConnectionDropFailsafe> _logger;
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;
    private readonly IUserConnectionIntentSetting _userConnectionIntentSetting;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IConnectionPermissionChecker _connectionPermissionChecker;
    private readonly IVpnConnectionRestoreService _connectionRestoreService;
    /// <summary>
    /// Counts consecutive checks that found a drop; it is not capped. For the results drop, drop,
    /// drop it goes 1 (no action), 2 (restore), 3 (restore again), so a restore is attempted on
    /// every check while the drop persists.
    /// </summary>
    private int _counter;

    public VpnConnectionDropFailsafe(
        ILogger<VpnConnectionDropFailsafe> logger,
        IConnectionConfigFacade connectionFlowConfigStore,
        IUserConnectionIntentSetting userConnectionIntentSetting,
        IServiceHealthChecker serviceHealthChecker,
        IVpnConnectionStateService vpnConnectionStateService,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig,
        IDeveloperAnalytics developerAnalytics,
        IConnectionPermissionChecker connectionPermissionChecker,
        IVpnConnectionRestoreService connectionRestoreService)
    {
        _logger = logger;
        _connectionFlowConfigStore = connectionFlowConfigStore;
        _userConnectionIntentSetting = userConnectionIntentSetting;
        _serviceHealthChecker = serviceHealthChecker;
        _vpnConnectionStateService = vpnConnectionStateService;
        _sharedFeatureConfig = sharedFeatureConfig;
        _developerAnalytics = developerAnalytics;
        _connectionPermissionChecker = connectionPermissionChecker;
        _connectionRestoreService = connectionRestoreService;
    }

    public async Task CheckUnexpectedConnectionDrop(CancellationToken cancellationToken)
    {
        // The flag is read through CurrentValue on every call, so a config change applies at the
        // next check. While the flag is off, _counter is left untouched.
        if (!_sharedFeatureConfig.CurrentValue.VpnConnectionDropFailsafeEnabled)
        {
            return;
        }

        try
        {
            if (await DidConnectionUnexpectedlyDrop())
            {
                _counter++;
            }
            else
            {
                _counter = 0;
                return;
            }

            // Try to restore the connection on the failsafe for the second time of detecting unexpected drop
            if (_counter < 2)
            {
                return;
            }

            _logger.LogWarning("Unexpected connection drop, executing failsafe to restore connection");
            _developerAnalytics.SendDeveloperAnalyticsEvent(DeveloperAnalyticsFailsafeMessage, LogLevel.Warning);
            // Cancellation raised during the restore is caught below. Any other exception
            // propagates to the caller.
            await _connectionRestoreService.RestoreLastConnectionAsync(cancellationToken);
        }
        catch (TaskCanceledException)
        {
            // ignore
        }
    }

    private async Task<bool> DidConnectionUnexpectedlyDrop()
    {
        // The && operators short-circuit, so later awaited calls are skipped once an earlier
        // condition is false. A drop counts only when no VPN state change is in progress, the
        // connection type is not Meshnet, the service is ready, the user's last intent was to
        // connect and the user is allowed to connect.
        return !_vpnConnectionStateService.VpnState.VpnStateInProgress() &&
            !await IsMeshnetConnection() &&
            _serviceHealthChecker.IsServiceReady &&
            await _userConnectionIntentSetting.GetLastUserIntentWasToConnect() &&
            await _connectionPermissionChecker.IsUserAllowedToConnect();
    }

    private async Task<bool> IsMeshnetConnection()
    {
        // Meshnet connections never count as dropped, so the failsafe does not try to restore
        // them.
        return await _connectionFlowConfigStore.GetConnectionType() == ConnectionType.Meshnet;
    }
}
