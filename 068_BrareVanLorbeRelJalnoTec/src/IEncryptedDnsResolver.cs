using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.JalnoTec
{
    /// <summary>
    /// Resolves a hostname through DNS-over-HTTPS (DoH).
    /// </summary>
    public interface IEncryptedDnsResolver
    {
        /// <summary>
        /// Callers pass a host name and receive the addresses the DoH lookup returned.
        /// </summary>
        Task<IReadOnlyList<IPAddress>> ResolveAsync(string hostName, CancellationToken ct);
    }
}
