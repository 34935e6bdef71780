/*
 * Immutable record pairing the adapter's assigned IPv4 and IPv6 addresses.
 */
using System.Net;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

public record AssignedIpInformation(IPAddress Ipv4IpAddress, IPAddress Ipv6IpAddress);
