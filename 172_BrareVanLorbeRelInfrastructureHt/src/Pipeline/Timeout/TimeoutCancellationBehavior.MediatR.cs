/*
 * Wraps the rest of the pipeline for an HTTP request command in a processing timeout. A token
 * source linked to the caller's token is cancelled after ProcessingTimeout, and its token is
 * handed to the request for inner stages to observe. Cancellation becomes request state rather
 * than an exception, and the default TResponse is then returned.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Timeout;

internal class TimeoutCancellationBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    where TRequest : HttpRequestCommand
{
    private readonly ILogger<TimeoutCancellationBehavior<TRequest, TResponse>> _logger;

    public TimeoutCancellationBehavior(ILogger<TimeoutCancellationBehavior<TRequest, TResponse>> logger)
    {
        _logger = logger;
    }

    public async Task<TResponse> Handle(
        TRequest request, CancellationToken ct, RequestHandlerDelegate<TResponse> next)
    {
        using var processingTimeoutCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        try
        {
            processingTimeoutCts.CancelAfter(request.ProcessingTimeout);
            request.SetCancellationToken(processingTimeoutCts.Token);
            return await next().ConfigureAwait(false);
        }
        catch (OperationCanceledException) when(processingTimeoutCts.IsCancellationRequested && !ct.IsCancellationRequested)
        {
            // Reached when the timer fired but the caller's token is still live, so it counts as a
            // timeout.
            request.SetTimeout();
            _logger.LogWarning("Request {Uri} has timed out", request.ResourceUri);
        }
        catch (OperationCanceledException) when(ct.IsCancellationRequested)
        {
            request.SetCancelled();
            _logger.LogWarning("Request {Uri} was cancelled", request.ResourceUri);
        }

        return default!;
    }
}
