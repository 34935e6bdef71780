/*
 * Reports whether the routing table holds at least one IPv4 route with a zero destination address
 * on this interface's IPv4 index.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace BrareVan.Liberation.OS.Devices;

public static class NetworkInterfaceExtensions
{
    public static bool IsRoutingAllPackets(this NetworkInterface @interface)
    {
        return RoutingTableParsingHelper.GetDefaultForwardingRows([@interface.GetIPProperties().GetIPv4Properties().Index]).Any();
    }
}
