using System.Net;
using System.Net.Sockets;

namespace BrareVan.Liberation.NDivert.Features;

internal static class IpAddressExtensions
{
    /// <summary>
    /// IPv4 addresses as the driver takes them: the four address bytes in network order, read as
    /// one uint. Other families have no uint form and are left out.
    /// </summary>
    public static uint[] ToUintArray(this IPAddress[] ipAddresses) =>
        ipAddresses.Where(ip => ip.AddressFamily == AddressFamily.InterNetwork)
                   .Select(ip => BitConverter.ToUInt32(ip.GetAddressBytes(), 0))
                   .ToArray();
}
