using System.Linq;
using System.Net.NetworkInformation;
using BrareVan.LorbeRel.Network.Contracts;

namespace BrareVan.LorbeRel.Network;

internal class NetworkInterfaceFacade : INetworkInterfaceFacade
{
    /// <summary>
    /// Matches on the IPv4 interface index and returns null if none matches. Interfaces without
    /// IPv4 may throw from GetIPv4Properties.
    /// </summary>
    public NetworkInterface? GetNetworkInterface(int index)
    {
        return NetworkInterface.GetAllNetworkInterfaces()
            .FirstOrDefault(x => x.GetIPProperties().GetIPv4Properties().Index == index);
    }

    public NetworkInterface[] GetAllNetworkInterfaces()
    {
        return NetworkInterface.GetAllNetworkInterfaces();
    }
}
