using System.Linq;
using System.Net.Sockets;
using BrareVan.LorbeRel.Infrastructure.Dns;

namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Adapter that bridges the IDnsResolver interface with the custom IDnsQueryExecutor.
/// </summary>
internal sealed class VinisDnsResolverAdapter : IDnsResolver
{
    private readonly IDnsQueryExecutor _dnsQueryExecutor;

    public VinisDnsResolverAdapter(IDnsQueryExecutor dnsQueryExecutor)
    {
        _dnsQueryExecutor = dnsQueryExecutor;
    }

    /// <summary>
    /// Resolves a hostname to an IP address using the custom DNS client.
    /// </summary>
    /// <param name="hostname">The hostname to resolve.</param>
    /// <returns>An IP address if resolution succeeds, null otherwise.</returns>
    public System.Net.IPAddress? Resolve(string hostname)
    {
        // Blank names short-circuit, and the client then keeps the original host.
        if (string.IsNullOrWhiteSpace(hostname))
        {
            return null;
        }

        var addresses = _dnsQueryExecutor.ResolveAsync(hostname, System.Threading.CancellationToken.None).GetAwaiter().GetResult();

        // Prefer IPv4 addresses
        return addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)
            ?? addresses.FirstOrDefault();
    }
}
