using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using BrareVan.LorbeRel.Network.Contracts;
using BrareVan.LorbeRel.Infrastructure.Dns;

namespace BrareVan.LorbeRel.Network.Extensions;

/// <summary>
/// Rewrites request URIs to target an IP address directly while keeping the original name for the
/// Host header.
/// </summary>
internal static class HttpRequestMessageExtensions
{
    /// <summary>
    /// Try resolve hostname in RequestUri.
    /// </summary>
    /// <param name="requestMessage">Target http message.</param>
    /// <param name="dnsResolver">IPv4/IPv6 DNS resolver.</param>
    /// <param name="useParallelDnsRequest">Use IPv4/IPv6 DNS resolver to resolve DNS.</param>
    /// <param name="ct">Cancellation token.</param>
    public static Task TryResolveDns(
        this HttpRequestMessage requestMessage,
        IDnsResolver dnsResolver,
        bool useParallelDnsRequest,
        CancellationToken ct) =>
        requestMessage.TryResolveDns(dnsResolver, useParallelDnsRequest, NullLogger.Instance, ct);

    /// <summary>
    /// Try resolve hostname in RequestUri.
    /// </summary>
    /// <param name="requestMessage">Target http message.</param>
    /// <param name="dnsResolver">IPv4/IPv6 DNS resolver.</param>
    /// <param name="useParallelDnsRequest">Use IPv4/IPv6 DNS resolver to resolve DNS.</param>
    /// <param name="logger">Logger.</param>
    /// <param name="ct">Cancellation token.</param>
    public static async Task TryResolveDns(
        this HttpRequestMessage requestMessage,
        IDnsResolver dnsResolver,
        bool useParallelDnsRequest,
        ILogger logger,
        CancellationToken ct)
    {
        // A request with no URI is left unchanged. Resolution is best effort, and the request
        // proceeds as it was.
        if (requestMessage.RequestUri == null)
        {
            logger.LogInformation("Unable to resolve request host: no RequestUri set.");
            return;
        }

        Uri targetUri = requestMessage.RequestUri;
        // The builder is taken before resolution so the original host can be copied into the Host
        // header afterwards.
        UriBuilder requestUri = new(targetUri);

        IPAddress? resolvedIpAddress = await dnsResolver
            .ResolveIpAddress(targetUri.DnsSafeHost, useParallelDnsRequest, logger, ct)
            .ConfigureAwait(false);
        // If resolution fails the request is left untouched and keeps using its hostname.
        if (resolvedIpAddress == null)
        {
            logger.LogInformation("Unable to resolve request host: DNS resolver returned no IPs.");
            return;
        }

        logger.LogDebug("DNS resolve result: {resolvedIp}", resolvedIpAddress);

        // The Host header must be set from the builder before its Host is overwritten. Reversing
        // these two lines would put the IP address into the header. For example, "api.example"
        // stays in the Host header while the URI becomes the IP address.
        requestMessage.Headers.Host = requestUri.Host;
        // IPAddress.ToString gives IPv6 without brackets; UriBuilder brackets an IPv6 host
        // containing colons when building Uri.
        requestUri.Host = resolvedIpAddress.ToString();
        requestMessage.RequestUri = requestUri.Uri;
    }

    /// <summary>
    /// Sends two resolutions at once and takes the first that returns addresses, so one lost
    /// request does not cost a timeout.
    /// </summary>
    private static async Task<IReadOnlyCollection<IPAddress>> ParallelResolve(this IDnsResolver dnsResolver, string host, CancellationToken ct)
    {
        var pending = new List<Task<IReadOnlyCollection<IPAddress>>> { dnsResolver.Resolve(host, ct), dnsResolver.Resolve(host, ct) };
        while (true)
        {
            var done = await Task.WhenAny(pending).ConfigureAwait(false);
            pending.Remove(done);
            if (pending.Count == 0 || (done.IsCompletedSuccessfully && done.Result.Count > 0))
                return await done.ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Resolves the first IPv4/IPv6 address of the <paramref name="host"/>.
    /// </summary>
    /// <param name="dnsResolver">IPv4/IPv6 DNS resolver.</param>
    /// <param name="host">Host name to resolve.</param>
    /// <param name="useParallelDnsRequest">Use parallel DNS resolver to resolve DNS.</param>
    /// <param name="logger">Logger.</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>The first resolved IPv4/IPv6 address of the <paramref name="host"/>.</returns>
    private static async Task<IPAddress?> ResolveIpAddress(
        this IDnsResolver dnsResolver,
        string host,
        bool useParallelDnsRequest,
        ILogger logger,
        CancellationToken ct)
    {
        Stopwatch dnsResolutionStopwatch = Stopwatch.StartNew();
        var dnsResult = useParallelDnsRequest
            ? await dnsResolver.ParallelResolve(host, ct).ConfigureAwait(false)
            : await dnsResolver.Resolve(host, ct).ConfigureAwait(false);
        dnsResolutionStopwatch.Stop();

        logger.LogDebug(
            "DNS resolved {ipCount} in {resolutionTime} ms",
            dnsResult.Count,
            dnsResolutionStopwatch.ElapsedMilliseconds);

        // Only the first address is used, so the resolver's ordering decides which address family
        // is chosen.
        return dnsResult.FirstOrDefault();
    }
}
