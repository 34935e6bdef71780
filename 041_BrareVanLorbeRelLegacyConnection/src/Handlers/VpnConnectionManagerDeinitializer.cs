/*
 * Runs at shutdown as an ordered step that disconnects the VPN connection manager and then
 * deinitializes its adapters, logging before and after each stage. Adapter teardown starts only
 * after Disconnect completes.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.LegacyConnection.Handlers;

internal class VpnConnectionManagerDeinitializer : IBeforeShutdown, IOrderedStep
{
    private const int MagicOrderValue = 70;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly ILogger<VpnConnectionManagerDeinitializer> _logger;

    public VpnConnectionManagerDeinitializer(IVpnConnectionManager vpnConnectionManager,
        ILogger<VpnConnectionManagerDeinitializer> logger)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _logger = logger;
    }

    /// <summary>
    /// Weight exposes the fixed value 70 through IOrderedStep for ordering among shutdown steps.
    /// </summary>
    public int Weight => MagicOrderValue;

    /// <summary>
    /// The cancellation token is forwarded to neither call.
    /// </summary>
    public async Task OnBeforeShutdown(CancellationToken ct)
    {
        _logger.LogInformation("Disconnecting");
        await _vpnConnectionManager.Disconnect();

        _logger.LogInformation("Disconnected. Deinitializing adapters");
        await _vpnConnectionManager.DeinitializeAdapters();

        _logger.LogInformation("Deinitialization completed");
    }
}
