/*
 * Before shutdown, disconnects the VPN connection manager and then deinitializes its adapters.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Connection.Handlers;

internal class VpnConnectionManagerDeinitializer : IBeforeShutdown, ISequentialAppEvent
{
    private readonly IVpnConnectionManager _vpnConnectionManager;

    public VpnConnectionManagerDeinitializer(
        IVpnConnectionManager vpnConnectionManager)
    {
        _vpnConnectionManager = vpnConnectionManager;
    }

    public async Task OnBeforeShutdown()
    {
        // Disconnect is awaited first so that adapter teardown starts only after the connection
        // has ended.
        await _vpnConnectionManager.Disconnect();
        await _vpnConnectionManager.DeinitializeAdapters();
    }

    public int Weight => 1;
}
