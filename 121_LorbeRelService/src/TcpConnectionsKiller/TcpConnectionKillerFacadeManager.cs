using System.Net;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using LorbeRel.Service.Contracts.Interfaces.TcpConnectionsKiller;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Service.TcpConnectionsKiller;

/// <summary> Once the tunnel is up, drops the connections opened before it, so apps reconnect through the tunnel. </summary>
public class TcpConnectionKillerFacadeManager(ITcpConnectionKillerFacade tcpConnectionKillerFacade,
    ILogger<TcpConnectionKillerFacadeManager> logger) : ITcpConnectionKillerFacadeManager
{
    public void HandleTcpKiller(VpnState state, IPAddress? hostIp = null)
    {
        if (state != VpnState.Connected)
        {
            return;
        }

        var dropped = tcpConnectionKillerFacade.KillAllConnections(hostIp);
        logger.LogInformation("Dropped {Count} TCP connections opened before the tunnel", dropped);
    }
}
