/*
 * Wraps another IHttpRequestExecutor and, when the request's config enables backoff, repeats the
 * request with growing delays while the status is 408, 429 or 500 and above. An
 * HttpRequestException is turned into a synthetic response so that network failures enter the same
 * retry loop. Each retry increments the request's RequestAttempt and waits on the injected
 * TimeProvider. There is no attempt limit: the loop ends only on a non-retryable status or on
 * cancellation.
 */
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Http.Models;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.BrazeWrapper.Http.Internal;

internal class BackoffRetryExecutor : IHttpRequestExecutor
{
    private readonly IHttpRequestExecutor _innerExecutor;

    private readonly TimeProvider _timeProvider;

    private readonly ILogger<BackoffRetryExecutor> _logger;

    public BackoffRetryExecutor(
        IHttpRequestExecutor innerExecutor,
        TimeProvider timeProvider,
        ILogger<BackoffRetryExecutor> logger)
    {
        _innerExecutor = innerExecutor;
        _timeProvider = timeProvider;
        _logger = logger;
    }

    public async Task<HttpResponse> Execute(HttpRequest request, CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();

        var backoffConfiguration = request.Config.RequestBackoff;
        // Backoff is used only with a positive minimum sleep and a positive scale factor.
        // Otherwise the inner executor runs once, and its exceptions propagate unchanged.
        if (backoffConfiguration is not null
            && backoffConfiguration.MinSleepDuration.Ticks > 0
            && backoffConfiguration.ScaleFactor > 0)
        {
            return await ExecuteWithExponentialBackoff(request, backoffConfiguration, ct).ConfigureAwait(false);
        }

        return await _innerExecutor.Execute(request, ct).ConfigureAwait(false);
    }

    private async Task<HttpResponse> ExecuteWithExponentialBackoff(
        HttpRequest request,
        Sdk.Configuration.BrazeRequestBackoffConfig backoffConfiguration,
        CancellationToken ct)
    {
        var sleepDuration = backoffConfiguration.MinSleepDuration;
        var response = await SafeExecute(request, ct).ConfigureAwait(false);

        while (IsRetryableStatusCode(response.StatusCode))
        {
            // A failed response is disposed before the retry, because only the final response is
            // returned to the caller.
            response.Dispose();
            request.Headers.RequestAttempt++;

            _logger.LogInformation("Request failed, waiting {Delay} before retry {RequestAttempt}", sleepDuration, request.Headers.RequestAttempt);

            await Task.Delay(sleepDuration, _timeProvider, ct).ConfigureAwait(false);
            // The next delay is computed after the wait, so the first retry waits exactly
            // MinSleepDuration.
            sleepDuration = CalculateBackoffDelay(sleepDuration, backoffConfiguration.ScaleFactor, backoffConfiguration.MaxSleepDuration);

            response = await SafeExecute(request, ct).ConfigureAwait(false);
        }

        return response;
    }

    private async Task<HttpResponse> SafeExecute(HttpRequest request, CancellationToken ct)
    {
        try
        {
            return await _innerExecutor.Execute(request, ct).ConfigureAwait(false);
        }
        catch (HttpRequestException e)
        {
            // When the exception carries no status code, 503 is used, which IsRetryableStatusCode
            // treats as retryable.
            var statusCode = e.StatusCode ?? HttpStatusCode.ServiceUnavailable;
            _logger.LogWarning(e, "Network failure on attempt {RequestAttempt}", request.Headers.RequestAttempt);

            return new HttpResponse()
            {
                Request = request,
                Response = new HttpResponseMessage(statusCode),
                StatusCode = statusCode
            };
        }
    }

    private static TimeSpan CalculateBackoffDelay(
        TimeSpan previousDelay,
        double scaleFactor,
        TimeSpan maxDelay)
    {
        // The delay grows geometrically and is capped at the maximum. Example: min 1 s, scale 2,
        // max 5 s gives waits of 1 s, 2 s, 4 s, 5 s, 5 s.
        var newDelay = previousDelay * scaleFactor;
        return newDelay < maxDelay ? newDelay : maxDelay;
    }

    /// <summary>
    /// InternalServerError is 500, so every status from 500 upward counts as retryable, as do 408
    /// and 429.
    /// </summary>
    private static bool IsRetryableStatusCode(HttpStatusCode statusCode) =>
        statusCode >= HttpStatusCode.InternalServerError ||
        statusCode is HttpStatusCode.RequestTimeout or HttpStatusCode.TooManyRequests;
}
