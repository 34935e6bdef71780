/*
 * Forwards DNS statistics from uniffi.telio to a public ITpLiteStatsCallback. Collect converts
 * each uniffi blocked domain into an Entities.BlockedDomain array and the metrics into
 * Entities.DnsMetrics, then makes a single call to the wrapped callback.
 */
using System.Collections.Generic;
using BrareVan.LibTelio.Common;
using BrareVan.LibTelio.Entities;
using uniffi.telio;

namespace BrareVan.LibTelio.Handlers
{
    internal class TpLiteStatsCallbackProxy : TpLiteStatsCallback
    {
        private ITpLiteStatsCallback member;

        public TpLiteStatsCallbackProxy(ITpLiteStatsCallback callback)
        {
            member = callback;
        }

        public void Collect(List<uniffi.telio.BlockedDomain> domains, uniffi.telio.DnsMetrics metrics)
        {
            // ConvertAll keeps the input order. An empty list yields an empty array.
            var blockedDomains = domains.ConvertAll(d => new Entities.BlockedDomain(d.domainName, d.timestamp, d.category)).ToArray();
            var collectedMetrics = new Entities.DnsMetrics(metrics.numRequests, metrics.numResponses, metrics.numCacheHits);
            member.Collect(blockedDomains, collectedMetrics);
        }
    }
}
