/*
 * A changeable pair of optional IPv4 and IPv6 addresses. The one-argument constructor leaves IPv6
 * null, and ToString prints a missing IPv6 as IPAddress.None but a missing IPv4 as blank.
 */
using System.Net;

namespace BrareVan.Drivers.NDivert.Models;

public class IpAddressConfiguration
{
    public IpAddressConfiguration(IPAddress? ipv4, IPAddress? ipv6)
    {
        Ipv4 = ipv4;
        Ipv6 = ipv6;
    }

    public IpAddressConfiguration(IPAddress? ipv4)
        : this(ipv4, null)
    {
    }

    public IPAddress? Ipv4 { get; set; }

    public IPAddress? Ipv6 { get; set; }

    public override string ToString() => $"Ipv4: {Ipv4}, Ipv6:{Ipv6 ?? IPAddress.None}";
}
