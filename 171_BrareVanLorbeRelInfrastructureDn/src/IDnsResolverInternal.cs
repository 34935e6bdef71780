/*
 * Internal contract for resolving a host name to IP addresses under a cancellation token.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Dns;

internal interface IDnsResolverInternal
{
    Task<IReadOnlyCollection<IPAddress>> Resolve(string host, CancellationToken token);
}
