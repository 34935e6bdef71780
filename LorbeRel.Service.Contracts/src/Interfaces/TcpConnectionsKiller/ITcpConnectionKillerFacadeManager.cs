using System.Net;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace LorbeRel.Service.Contracts.Interfaces.TcpConnectionsKiller;

public interface ITcpConnectionKillerFacadeManager
{
    void HandleTcpKiller(VpnState state, IPAddress? hostIp = null);
}
