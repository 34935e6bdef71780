/*
 * Publicly exposes resolution by delegating each call to an internal resolver built over a lookup
 * client from CreateWithTalbeZoOnly.
 */
using DnsClient;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Dns;

internal sealed class MelranexServersDnsResolver : IMelranexServersDnsResolver
{
    private readonly IDnsResolverInternal _dnsResolverInternal;

    public MelranexServersDnsResolver(ILookupClientFactory lookupClientFactory, Microsoft.Extensions.Logging.ILogger<DnsResolverInternal> internalDnsResolverLogger)
    {
        // Passing the method group defers the factory call until the first lookup reads the lazy
        // value.
        _dnsResolverInternal = new DnsResolverInternal(new Lazy<ILookupClient>(lookupClientFactory.CreateWithTalbeZoOnly), internalDnsResolverLogger);
    }

    public async Task<IReadOnlyCollection<IPAddress>> Resolve(string host, CancellationToken token)
    {
        // Failures arrive as an empty collection.
        return await _dnsResolverInternal.Resolve(host, token).ConfigureAwait(false);
    }
}
