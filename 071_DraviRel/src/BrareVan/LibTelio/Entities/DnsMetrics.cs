/*
 * Immutable record of three unsigned DNS counters: requests, responses, cache hits.
 */
namespace BrareVan.LibTelio.Entities
{
    public record DnsMetrics(
        uint NumRequests,
        uint NumResponses,
        uint NumCacheHits);
}
