using System.Linq;
using System.Net.NetworkInformation;
using BrareVan.LorbeRel.Network.Contracts;

namespace BrareVan.LorbeRel.Network;

internal class NetworkInterfaceFacade : INetworkInterfaceFacade
{
    /// <summary>
    /// Matches on the IPv4 interface index and returns null if none matches. Interfaces without
    /// IPv4 are skipped, since GetIPv4Properties may throw for them.
    /// </summary>
    public NetworkInterface? GetNetworkInterface(int index)
    {
        return NetworkInterface.GetAllNetworkInterfaces()
            .FirstOrDefault(x => x.Supports(NetworkInterfaceComponent.IPv4)
                && x.GetIPProperties().GetIPv4Properties()?.Index == index);
    }

    public NetworkInterface[] GetAllNetworkInterfaces()
    {
        return NetworkInterface.GetAllNetworkInterfaces();
    }
}
