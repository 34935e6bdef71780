using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace LorbeRel.Service.TcpConnectionsKiller;

public class TcpConnectionKillerFacade(ITcpConnectionKiller tcpConnectionKiller) : ITcpConnectionKillerFacade
{
    public int KillAllConnections(IPAddress? hostIp) =>
        IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
            .Where(c => c.State == TcpState.Established
                        && c.RemoteEndPoint.AddressFamily == AddressFamily.InterNetwork
                        && !IPAddress.IsLoopback(c.RemoteEndPoint.Address)
                        && !c.RemoteEndPoint.Address.Equals(hostIp))
            .Count(c => tcpConnectionKiller.Kill(c.LocalEndPoint, c.RemoteEndPoint));
}
