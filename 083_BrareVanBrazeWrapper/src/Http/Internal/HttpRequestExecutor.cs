/*
 * Performs the actual send. It first takes a rate-limit token for the endpoint, which may wait,
 * then builds a PreparedHttpRequest with the JSON payload and Braze headers. It sends the message
 * through IHttpClient and wraps the reply in an HttpResponse. The headers report the attempt
 * number, the tokens remaining, the milliseconds since this instance's previous request, and
 * optional content-card, data, triggers and retry-count markers. Client exceptions are not caught
 * here.
 */
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Http.Models;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.BrazeWrapper.Http.Internal;

internal class HttpRequestExecutor : IHttpRequestExecutor
{
    private const string ValueTrue = "true";
    private readonly IHttpClient _httpClient;
    private readonly IRequestLifetimeTracker _requestLifetimeTracker;
    private readonly ILogger<HttpRequestExecutor> _logger;

    /// <summary>
    /// Holds the Unix milliseconds of this instance's previous request. It starts at 0, so the
    /// first request's gap is huge and is clamped to MaxLastRequestTimestamp.
    /// </summary>
    private long _lastRequestTimestamp = 0;

    public HttpRequestExecutor(
        IHttpClient httpClient,
        IRequestLifetimeTracker requestLifetimeTracker,
        ILogger<HttpRequestExecutor> logger)
    {
        _httpClient = httpClient;
        _requestLifetimeTracker = requestLifetimeTracker;
        _logger = logger;
    }

    public async Task<HttpResponse> Execute(HttpRequest request, CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        // The token is taken before the message is built, so the tokens-remaining header reflects
        // this request's own consumption.
        var lifetimeInfo = await _requestLifetimeTracker.GetRequestLifetimeInformation(request.Endpoint, request.Headers.RequestAttempt, ct).ConfigureAwait(false);
        var requestMessage = GenerateRequestMessage(request, lifetimeInfo);
        var response = await _httpClient.SendAsync(requestMessage, ct).ConfigureAwait(false);

        return new HttpResponse()
        {
            Request = request,
            Response = response,
            StatusCode = response.StatusCode
        };
    }

    private PreparedHttpRequest GenerateRequestMessage(HttpRequest request, RequestLifetimeInformation lifetimeInfo)
    {
        var config = request.Config;
        var headers = request.Headers;
        string uri = config.BaseUri.ToString();
        // The payload is serialized by its runtime type, so properties of derived payload types
        // are included.
        var content = JsonContent.Create(request.Payload, request.Payload.GetType(), options: null);
        var msSinceLastReq = GetTimeFromLastRequest(config);
        var prepared = new PreparedHttpRequest
        {
            Method = request.Method,
            RequestUri = new Uri(uri + request.Endpoint),
            Content = content,
            HeadersDictionary =
            {
                { "x-braze-api-key", config.ApiKey},
                { "x-braze-last-req-ms-ago", msSinceLastReq.ToString(CultureInfo.InvariantCulture)},
            }
        };

        prepared.HeadersDictionary.Add("x-braze-req-attempt", lifetimeInfo.RequestAttempt.ToString(CultureInfo.InvariantCulture));
        prepared.HeadersDictionary.Add("x-braze-req-tokens-remaining", lifetimeInfo.RequestTokensRemaining.ToString(CultureInfo.InvariantCulture));
        prepared.HeadersDictionary.Add("x-requested-with", headers.RequestedWith);

        prepared.HeadersDictionary.AddWhen(headers.ContentCardRequest, "x-braze-contentcardsrequest", ValueTrue);
        prepared.HeadersDictionary.AddWhen(headers.DataRequest, "x-braze-datarequest", ValueTrue);
        prepared.HeadersDictionary.AddWhen(headers.TriggersRequest, "x-braze-triggersrequest", ValueTrue);
        // The retry-count header appears only from the first deferred retry onward, that is, when
        // RetryCount is 1 or more.
        prepared.HeadersDictionary.AddWhen(headers.RetryCount > 0, "Braze-Sync-Retry-Count", headers.RetryCount.ToString(CultureInfo.InvariantCulture));

        return prepared;
    }

    private long GetTimeFromLastRequest(Sdk.Configuration.Internal.BrazeConfiguration config)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        // The exchange stores now and returns the previous stamp in one atomic step, so each of
        // two concurrent requests measures from a different predecessor.
        var lastRequest = Interlocked.Exchange(ref _lastRequestTimestamp, now);
        var time = now - lastRequest;
        // Example: previous 10,000 ms and now 10,250 ms gives 250. Larger gaps are capped at
        // MaxLastRequestTimestamp.
        if (time > config.MaxLastRequestTimestamp)
        {
            time = config.MaxLastRequestTimestamp;
        }

        return time;
    }
}
