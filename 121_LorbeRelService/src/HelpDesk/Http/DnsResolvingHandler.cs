using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Dns;
using LorbeRel.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.HelpDesk.Http;

/// <summary>
/// A delegating handler, which preresolves DNS name and changes request hostname to IP address.
/// </summary>
internal class DnsResolvingHandler : DelegatingHandler
{
    private readonly ILogger _logger;

    private readonly BrareVan.LorbeRel.Infrastructure.Dns.IDnsResolver _dnsResolver;

    public DnsResolvingHandler(BrareVan.LorbeRel.Infrastructure.Dns.IDnsResolver dnsResolver, ILogger logger)
    {
        _logger = logger;
        _dnsResolver = dnsResolver;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
    {
        // Resolved before sending so the request goes to an address chosen by this resolver
        // instead of the system's.
        string ip = await ResolveHostAddress(request.RequestUri, request.Properties, ct);

        ChangeRequestUrl(request, ip);

        return await base.SendAsync(request, ct);
    }

    /// <summary>
    /// This method resolves domain name to an IP address.
    /// </summary>
    private async Task<string> ResolveHostAddress(Uri? uri, IDictionary<string, object> properties, CancellationToken ct)
    {
        // Literal IP hosts skip resolution, and no timing is recorded for them.
        if (uri != null && IPAddress.TryParse(uri.Host, out _))
        {
            return uri.Host; // the 'host' was an IP address; no need to resolve.
        }

        var sw = Stopwatch.StartNew();
        var ips = await _dnsResolver.Resolve(uri?.Host ?? string.Empty, ct);

        sw.Stop();
        // The resolve time is stored on the request for handlers further down the pipeline.
        properties["dnsResolveTime"] = sw.ElapsedMilliseconds;
        _logger.LogInformation("DNS resolution time in milliseconds: {elapsedMilliseconds}",
            sw.ElapsedMilliseconds);
        // With no results, the original host name is kept and the request falls back to normal
        // resolution.
        return ips.Count == 0
            ? uri?.Host ?? string.Empty
            : ips.First().ToString();
    }

    /// <summary>
    /// Change request original URL host to the resolved IP address.
    /// Use same order of actions as CrashReporter.NET- set 'Host' header and change original URI to use a resolved address.
    /// </summary>
    private static void ChangeRequestUrl(HttpRequestMessage request, string newHost)
    {
        if (request.RequestUri == null)
        {
            throw new ArgumentNullException("Invalid request. 'request.RequestUri' is null.");
        }

        var uri = new UriBuilder(request.RequestUri) {Host = newHost};

        // The Host header must hold the name and not the IP, because servers and TLS still expect
        // the name; an existing header is kept.
        if (request.Headers.Host.IsNullOrEmpty())
        {
            request.Headers.Host = request.RequestUri.Host;
        }

        // The URI is swapped only after Host is set, so the header is taken from the original host
        // name.
        request.RequestUri = uri.Uri;
    }
}
