/*
 * Classifies IPv4 addresses by comparing their bytes against fixed ranges or their text form
 * against fixed literals, and picks the first IPv4 unicast entry of an interface.
 */
using System.Linq;

namespace BrareVan.Liberation.OS.Extensions;

using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

public static class IpAddressExtensions
{
    public static bool IsPrivateNetworkIp(this IPAddress ipAddress)
    {
        var ipBytes = ipAddress.GetAddressBytes();

        return ipBytes[0] == 10 || ipBytes[0] == 192 && ipBytes[1] == 168 || ipBytes[0] == 172 && ipBytes[1] >= 16 && ipBytes[1] <= 31;
    }

    public static bool IsMeshnetIp(this IPAddress ipAddress)
    {
        // 100.64.0.0/10
        var ipBytes = ipAddress.GetAddressBytes();

        return ipBytes[0] == 100 && ipBytes[1] >= 64 && ipBytes[1] <= 127;
    }

    public static bool IsMeshnetMask(this IPAddress ip)
    {
        return ip.ToString().Equals("255.192.0.0");
    }

    public static bool IsVpnMask(this IPAddress ip)
    {
        return ip.ToString().Equals("255.255.0.0");
    }

    public static bool IsValsaliaAdapterIp(this IPAddress ipAddress)
    {
        return ipAddress.ToString().Equals("10.5.0.2");
    }

    public static bool IsCalroRioAdapterIp(this IPAddress ipAddress)
    {
        return ipAddress.ToString().Equals("10.3.0.2");
    }

    public static bool IsLinkLocalIp(this IPAddress ipAddress)
    {
        // 169.254.0.0 - 169.254.255.255
        return ipAddress.GetAddressBytes()[0] == 169 && ipAddress.GetAddressBytes()[1] == 254;
    }

    /// <summary>
    /// Returns null when the interface has no IPv4 unicast address.
    /// </summary>
    internal static UnicastIPAddressInformation? GetFirstIPv4Info(this IPInterfaceProperties props) =>
        props.UnicastAddresses.FirstOrDefault(i => i.Address.AddressFamily == AddressFamily.InterNetwork);
}
