/*
 * Resolves the request's host name before the HTTP call and stores the first address on the
 * request's base URI. It times only the lookup and keeps the Host header set to the original name.
 * The outcome is recorded as DnsResolveData, and the chain always continues, even when nothing
 * resolved.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Dns;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Dns
{
    internal class DnsResolveBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
        where TRequest : HttpRequestCommand
    {
        private readonly IDnsResolver _dnsResolver;
        private readonly ILogger<DnsResolveBehavior<TRequest, TResponse>> _logger;

        public DnsResolveBehavior(IDnsResolver dnsResolver, ILogger<DnsResolveBehavior<TRequest, TResponse>> logger)
        {
            _dnsResolver = dnsResolver;
            _logger = logger;
        }

        public async Task<TResponse> Handle(TRequest request, CancellationToken cancellationToken, RequestHandlerDelegate<TResponse> next)
        {
            var stopwatch = Stopwatch.StartNew();
            var ips = await _dnsResolver.Resolve(request.PreparedRequest.BaseUri.HostName, request.State.CancellationToken).ConfigureAwait(false);

            stopwatch.Stop();

            // An empty result gives the default value, which the code treats as null: no address
            // is stored and the success flag below is false.
            var resolvedIpAddress = ips.FirstOrDefault();

            request.PreparedRequest.BaseUri.IPAddress = resolvedIpAddress;
            // Sets Host from the host name alongside the stored IP address on BaseUri.
            request.PreparedRequest.Headers.SetHost(request.PreparedRequest.BaseUri.HostName);
            request.State.Properties.DnsResolveData = new DnsResolveData(stopwatch.Elapsed, resolvedIpAddress != null);
            // The doubled braces in the interpolated string produce a literal {@Data} placeholder,
            // so the logger destructures the DnsResolveData object instead of calling its
            // ToString.
            _logger.LogDebug($"DNS resolve result: {{@Data}}", request.State.Properties.DnsResolveData);

            return await next().ConfigureAwait(false);
        }
    }
}
