/*
 * Base for checks that count a host as reachable when an HTTP GET gets any response. A subclass's
 * Run calls SendRequest, which applies a timeout and turns every outcome into a bool. SendRequest
 * hands the send to ExecuteRequest, which a subclass can override to change the request first.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Network.ConnectivityChecks;

internal abstract class BaseThirdPartyConnectivityCheck : IConnectivityCheck
{
    /// <summary>
    /// The request is cancelled at five seconds or when the caller's token cancels, whichever comes
    /// first.
    /// </summary>
    private static readonly TimeSpan _requestTimeout = TimeSpan.FromSeconds(5);

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ILogger _logger;

    public abstract ConnectivityCheckKind Kind { get; }
    public abstract bool AffectsVerdict { get; }

    public abstract Task<ConnectivityCheckResult> Run(CancellationToken ct);

    protected BaseThirdPartyConnectivityCheck(IHttpClientFactory httpClientFactory, ILogger logger)
    {
        _httpClientFactory = httpClientFactory;
        _logger = logger;
    }

    protected async Task<bool> SendRequest(string url, CancellationToken ct)
    {
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            using CancellationTokenSource cancellationTokenSource
                = CancellationTokenSource.CreateLinkedTokenSource(ct);

            // The timer runs on the linked source only, so the caller's token is left untouched.
            cancellationTokenSource.CancelAfter(_requestTimeout);

            // Only headers are awaited, and the status code is never read. A 404 or 500 still
            // returns true, because SendAsync does not throw on those.
            using var result = await ExecuteRequest(request, cancellationTokenSource.Token)
                .ConfigureAwait(false);

            return true;
        }
        catch (Exception exception)
        {
            // Every exception ends here and returns false, including cancellation from the timeout
            // or from the caller. The caller therefore cannot tell a cancellation from a network
            // failure.
            _logger.LogWarning("{url} nonet request failed with exception: {exception}", url, exception);
            return false;
        }
    }

    protected virtual async Task<HttpResponseMessage> ExecuteRequest(
        HttpRequestMessage request, CancellationToken ct)
    {
        // The client is disposed once the send finishes. Clients from the factory reuse pooled
        // handlers, so the connections are not closed.
        using var httpClient = _httpClientFactory.CreateClient();
        return await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct)
            .ConfigureAwait(false);
    }
}
