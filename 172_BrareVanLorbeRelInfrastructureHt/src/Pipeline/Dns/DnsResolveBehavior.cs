/*
 * Resolves the base URI's host name before the request goes further and stores the first returned
 * address on the URI. It sets the Host header to the host name and records how long the lookup
 * took and whether it yielded an address. The result is logged at debug level, and the chain
 * continues whatever the outcome.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Dns;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Dns;

internal class DnsResolveBehavior : BaseHttpHandler
{
    private readonly IDnsResolver _dnsResolver;
    private readonly ILogger<DnsResolveBehavior> _logger;

    public DnsResolveBehavior(IDnsResolver dnsResolver, ILogger<DnsResolveBehavior> logger)
    {
        _dnsResolver = dnsResolver;
        _logger = logger;
    }

    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        var stopwatch = Stopwatch.StartNew();

        var ips = await _dnsResolver.Resolve(request.PreparedRequest.BaseUri.HostName, ct).ConfigureAwait(false);

        stopwatch.Stop();

        // An empty result leaves the address null, which is recorded as an unresolved lookup.
        var resolvedIp = ips.FirstOrDefault();
        request.PreparedRequest.BaseUri.IPAddress = resolvedIp;
        request.PreparedRequest.Headers.SetHost(request.PreparedRequest.BaseUri.HostName);
        request.State.Properties.DnsResolveData = new DnsResolveData(stopwatch.Elapsed, resolvedIp != null);

        _logger.LogDebug("DNS resolve result: {@Data}", request.State.Properties.DnsResolveData);

        await Next(request, ct).ConfigureAwait(false);
    }
}
