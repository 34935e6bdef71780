using System.Net;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

/// <summary>
/// Holds the IPv4 and IPv6 addresses assigned to a connection, set once at construction.
/// </summary>
public class AssignedIpInformation(IPAddress ipv4IpAddress, IPAddress ipv6IpAddress)
{
    public IPAddress Ipv4IpAddress { get; } = ipv4IpAddress;
    public IPAddress Ipv6IpAddress { get; } = ipv6IpAddress;
}
