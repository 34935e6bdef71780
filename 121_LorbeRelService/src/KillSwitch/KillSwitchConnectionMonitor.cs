/*
 * Subscribes to VPN status changes after initialization and asks the kill switch settings manager
 * to terminate apps when the connection drops and no reconnect is in progress. That manager
 * decides whether anything is actually terminated (enabled, not paused, apps selected), so this
 * class only filters connection states.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using System.Threading.Tasks;

namespace LorbeRel.Service.KillSwitch;

public class KillSwitchConnectionMonitor : IAfterInit
{
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly ILogger<KillSwitchConnectionMonitor> _logger;

    public KillSwitchConnectionMonitor(
        IVpnConnectionManager vpnConnectionManager,
        IKillSwitchSettingsManager killSwitchSettingsManager,
        ILogger<KillSwitchConnectionMonitor> logger)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _logger = logger;
    }

    public Task OnAfterInit()
    {
        _vpnConnectionManager.StatusChanged += TerminateAppsOnDisconnect;

        return Task.CompletedTask;
    }

    private void TerminateAppsOnDisconnect(object? sender, VpnStatusChangedEventArgs e)
    {
        // Connecting counts as disconnected, so a new connection attempt after a drop also
        // triggers termination.
        bool isDisconnected = e.Status.State is VpnState.Disconnected or VpnState.Connecting;
        bool isReconnecting = e.Status.IsReconnecting;

        _logger.LogDebug("Connection state change detected, is disconnected: {isDisconnected}, is reconnecting: {isReconnecting}",
            isDisconnected, isReconnecting);

        // Reconnect attempts are excluded so a drop handled by automatic reconnect does not kill
        // apps; e.g. State=Connecting with IsReconnecting=true does nothing, with
        // IsReconnecting=false it terminates.
        if (isDisconnected && !isReconnecting)
        {
            _killSwitchSettingsManager.TerminateAppsIfEnabled();
        }
    }
}
