/*
 * Adapts the app's DNS query executor to the worker library's IDnsResolver, so the worker's HTTP
 * client resolves hostnames through the app's own resolver and passes the caller's cancellation
 * token straight through.
 */
using BrareVan.LorbeRel.Infrastructure.Dns;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.FendaTo.FendaToWorker;

internal sealed class FendaToWorkerDnsResolver : moose.worker.IDnsResolver
{
    private readonly IDnsQueryExecutor _dnsQueryExecutor;

    public FendaToWorkerDnsResolver(
        IDnsQueryExecutor dnsQueryExecutor)
    {
        _dnsQueryExecutor = dnsQueryExecutor;
    }

    public async Task<IReadOnlyCollection<IPAddress>> ResolveAsync(string hostname, CancellationToken cancellationToken)
    {
        return await _dnsQueryExecutor.ResolveAsync(hostname, cancellationToken).ConfigureAwait(false);
    }
}
