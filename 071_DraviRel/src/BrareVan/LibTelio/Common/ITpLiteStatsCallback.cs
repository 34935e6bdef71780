/*
 * Receives blocked domains as an array together with DNS metrics in one call.
 */
using BrareVan.LibTelio.Entities;

namespace BrareVan.LibTelio.Common;

public interface ITpLiteStatsCallback
{
    void Collect(BlockedDomain[] domains, DnsMetrics metrics);
}
