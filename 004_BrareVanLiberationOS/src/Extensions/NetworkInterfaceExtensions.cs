/*
 * Gives a network interface's first IP address and index as a tuple using AdapterSearchHelper; a
 * null interface yields IPAddress.None and index 0 instead of throwing.
 */
namespace BrareVan.Liberation.OS.Extensions;

using System.Net;
using System.Net.NetworkInformation;
using Devices;

public static class NetworkInterfaceExtensions
{
    public static (IPAddress IpAddress, uint InterfaceIndex) GetInterfaceInfo(this NetworkInterface? networkInterface)
    {
        if (networkInterface is null)
        {
            return (IPAddress.None, 0);
        }

        var ipAddress = AdapterSearchHelper.GetFirstIpAddress(networkInterface.GetIPProperties());
        var interfaceIdx = AdapterSearchHelper.GetNetworkInterfaceIndex(networkInterface);

        return (ipAddress, interfaceIdx);
    }
}
