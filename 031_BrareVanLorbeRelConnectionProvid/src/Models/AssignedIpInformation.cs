/*
 * Record pairing an IPv4 and an IPv6 address, compared by value.
 */
using System.Net;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

public record AssignedIpInformation(IPAddress Ipv4IpAddress, IPAddress Ipv6IpAddress);
