using System.Net;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;

/// <summary>
/// Tunnel addresses from the ASSIGN_IP state line.
/// </summary>
public sealed record AssignedIpInformation(IPAddress IpV4, IPAddress IpV6);
