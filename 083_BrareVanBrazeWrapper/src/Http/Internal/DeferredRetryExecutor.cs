/*
 * Sends a request through its own executor and resends it while TryGetRetryDelay finds a delay in
 * the response, waiting that long on the injected TimeProvider each time. Each pass increments
 * RetryCount, which HttpRequestExecutor sends as the Braze-Sync-Retry-Count header. There is no
 * retry limit; cancellation during the wait ends the loop.
 */
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Http.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.BrazeWrapper.Http.Internal;

internal class DeferredRetryExecutor : IDeferredRetryExecutor
{
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<DeferredRetryExecutor> _logger;

    public DeferredRetryExecutor(
        TimeProvider timeProvider,
        ILogger<DeferredRetryExecutor> logger)
    {
        _timeProvider = timeProvider;
        _logger = logger;
    }

    public async Task<HttpResponse> Execute(HttpRequest request, CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();

        var response = await request.Execute(ct).ConfigureAwait(false);

        while (response.Response.TryGetRetryDelay(_timeProvider, out var retryDelay))
        {
            // The superseded response is disposed before the wait, because only the last response
            // is returned.
            response.Dispose();
            request.Headers.RetryCount++;

            _logger.LogInformation("Content-cards request received Retry-After, waiting {Delay} before retry {RetryNumber}", retryDelay, request.Headers.RetryCount);

            await Task.Delay(retryDelay, _timeProvider, ct).ConfigureAwait(false);
            response = await request.Execute(ct).ConfigureAwait(false);
        }

        return response;
    }
}
