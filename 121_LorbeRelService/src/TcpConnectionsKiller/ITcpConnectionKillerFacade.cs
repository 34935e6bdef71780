using System.Net;

namespace LorbeRel.Service.TcpConnectionsKiller;

public interface ITcpConnectionKillerFacade
{
    /// <summary> Drops every established IPv4 TCP connection except loopback ones and those to hostIp; returns how many were dropped. </summary>
    int KillAllConnections(IPAddress? hostIp);
}
