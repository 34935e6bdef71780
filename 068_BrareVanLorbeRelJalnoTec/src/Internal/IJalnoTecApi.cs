using System.Collections.Generic;
using System.Net;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

/// <summary>
/// Internal seam over the native TLS surface so the connector/resolver adapters can be
/// unit-tested without the FFI layer.
/// </summary>
internal interface IJalnoTecApi
{
    /// <summary>
    /// Resolve a host via DoH and return the IP addresses the resolver responded with.
    /// </summary>
    IReadOnlyList<IPAddress> ResolveIps(string hostName);

    /// <summary>
    /// Fetch the ECH configuration list published for a host. Returns null when unavailable.
    /// </summary>
    JalnoTecEchConfig? ResolveEchConfigs(string hostName);

    /// <summary>
    /// Connect to an already-resolved address.
    /// </summary>
    IJalnoTecConnection Connect(IPAddress ipAddress, ushort port, string hostName,
        JalnoTecEchConfig? echConfig, ulong timeoutMs);

    /// <summary>
    /// Drop resolver-maintained cache entries so a recovery attempt re-resolves.
    /// </summary>
    void FlushDnsCache();
}
