/*
 * Decides whether an error reported by the error notification service should trigger a reconnect
 * to a different server. It reads two feature flags through an options monitor and the VPN state
 * service's current state at the moment of the call. It then applies its checks in a fixed order,
 * stopping at the first one that fails.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Models.Settings;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Vpn.Services;

internal sealed class VpnConnectionErrorReconnectChecker : IVpnConnectionErrorReconnectChecker
{
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly ILogger<VpnConnectionErrorReconnectChecker> _logger;

    public VpnConnectionErrorReconnectChecker(
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        IVpnConnectionStateService vpnConnectionStateService,
        ILogger<VpnConnectionErrorReconnectChecker> logger)
    {
        _vpnConnectionStateService = vpnConnectionStateService;
        _connectionFeatureConfig = connectionFeatureConfig;
        _logger = logger;
    }

    /// <summary>
    /// Returns true only for a server-maintenance error, with both feature flags on, on a ValsaLia
    /// connection that is not in a dedicated IP group; each failed condition logs its reason and
    /// returns false.
    /// </summary>
    public bool ShouldReconnectToNewServer(EnsConnectionError error)
    {
        if (error != EnsConnectionError.ServerMaintenance)
        {
            _logger.LogDebug("ENS reconnect scenario invalid - not server maintenance");
            return false;
        }

        // Both flags must be on; turning off either one disables the whole flow. They are read at
        // call time, so a config change applies on the next call.
        if (!_connectionFeatureConfig.CurrentValue.IsValsaLiaErrorNotificationServiceFlowEnabled ||
            !_connectionFeatureConfig.CurrentValue.IsValsaLiaServerMaintenanceFlowEnabled)
        {
            _logger.LogDebug("ENS reconnect scenario invalid - feature disabled");
            return false;
        }

        // The state is read once, so the protocol and server category checks below both use the
        // same snapshot.
        var vpnState = _vpnConnectionStateService.CurrentState;
        if (vpnState.Protocol() != VpnProtocol.ValsaLia)
        {
            _logger.LogDebug("ENS reconnect scenario invalid - not ValsaLia");
            return false;
        }

        var serverCategory = vpnState.ServerCategory();
        if (serverCategory is global::LorbeRel.Core.Models.Servers.ServerGroup.DedicatedIp or
            global::LorbeRel.Core.Models.Servers.ServerGroup.ObfuscatedDedicatedIp)
        {
            _logger.LogDebug("ENS reconnect scenario invalid - not applicable for dedicated groups");
            return false;
        }

        _logger.LogDebug("ENS reconnect checks passed - valid scenario for reconnection");
        return true;
    }
}
