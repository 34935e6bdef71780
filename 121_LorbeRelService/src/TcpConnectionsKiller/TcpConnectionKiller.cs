using System.Net;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Service.TcpConnectionsKiller;

/// <summary> Drops a TCP connection through IpHlpApi SetTcpEntry (state DELETE_TCB); Windows only. </summary>
public class TcpConnectionKiller(ILogger<TcpConnectionKiller> logger) : ITcpConnectionKiller
{
    private const uint DeleteTcb = 12;

    public bool Kill(IPEndPoint local, IPEndPoint remote)
    {
        if (!OperatingSystem.IsWindows())
        {
            logger.LogDebug("Dropping TCP connections needs Windows; {Local} -> {Remote} left open", local, remote);
            return false;
        }

        var row = new MibTcpRow
        {
            State = DeleteTcb,
            LocalAddr = (uint)BitConverter.ToInt32(local.Address.GetAddressBytes(), 0),
            LocalPort = (uint)IPAddress.HostToNetworkOrder((short)local.Port) & 0xFFFF,
            RemoteAddr = (uint)BitConverter.ToInt32(remote.Address.GetAddressBytes(), 0),
            RemotePort = (uint)IPAddress.HostToNetworkOrder((short)remote.Port) & 0xFFFF
        };
        var error = SetTcpEntry(ref row);
        if (error != 0)
        {
            logger.LogWarning("SetTcpEntry failed with {Error} for {Local} -> {Remote}", error, local, remote);
        }

        return error == 0;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct MibTcpRow
    {
        public uint State;
        public uint LocalAddr;
        public uint LocalPort;
        public uint RemoteAddr;
        public uint RemotePort;
    }

    [DllImport("iphlpapi.dll")]
    private static extern int SetTcpEntry(ref MibTcpRow row);
}
