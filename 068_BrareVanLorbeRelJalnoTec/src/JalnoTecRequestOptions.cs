using System.Net;
using System.Net.Http;

namespace BrareVan.LorbeRel.JalnoTec;

/// <summary>
/// Request option keys that carry the target domain and a resolved IP address on an
/// <see cref="System.Net.Http.HttpRequestMessage"/>.
/// </summary>
public static class JalnoTecRequestOptions
{
    /// <summary>Domain the request targets.</summary>
    public static readonly HttpRequestOptionsKey<string> Domain
        = new("BrareVan.LorbeRel.JalnoTec.Domain");

    /// <summary>Resolved IP address for the request.</summary>
    public static readonly HttpRequestOptionsKey<IPAddress?> ResolvedIpAddress
        = new("BrareVan.LorbeRel.JalnoTec.ResolvedIpAddress");
}
