/*
 * Holds the IPv4 and IPv6 addresses assigned by the VPN server. Both are fixed at construction and
 * stored without null checks.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using System.Net;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public class AssignedIpInformation
{
    public AssignedIpInformation(IPAddress ipv4IpAddress, IPAddress ipv6IpAddress)
    {
        Ipv4IpAddress = ipv4IpAddress;
        Ipv6IpAddress = ipv6IpAddress;
    }

    public IPAddress Ipv4IpAddress { get; }

    public IPAddress Ipv6IpAddress { get; }
}
