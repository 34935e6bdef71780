using System.Net;

namespace LorbeRel.Service.TcpConnectionsKiller;

public interface ITcpConnectionKiller
{
    /// <summary> Drops one IPv4 TCP connection; false when the system refused or can't do it. </summary>
    bool Kill(IPEndPoint local, IPEndPoint remote);
}
