/*
 * Holds one IPv4 address and an optional IPv6 address. The single-argument constructor leaves Ipv6
 * null, which NativeBindAddress.Create replaces with IPAddress.IPv6None when marshalling.
 */
#nullable enable
using System.Net;

namespace BrareVan.Liberation.NDivert.Models;

public class IpAddressConfiguration
{
    public IpAddressConfiguration(IPAddress ipv4, IPAddress? ipv6)
    {
        Ipv4 = ipv4;
        Ipv6 = ipv6;
    }

    public IpAddressConfiguration(IPAddress ipv4) :
        this(ipv4, null)
    {
    }

    public IPAddress Ipv4 { get; set; }

    public IPAddress? Ipv6 { get; set; }

    public override string ToString() => $"Ipv4: {Ipv4}, Ipv6:{Ipv6}";
}
