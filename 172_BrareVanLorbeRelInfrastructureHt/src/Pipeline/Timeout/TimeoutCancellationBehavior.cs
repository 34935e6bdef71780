/*
 * Bounds the rest of the chain by the request's processing timeout, using a token linked to the
 * caller's token. When an OperationCanceledException comes back, it tells a timeout apart from
 * caller cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Timeout;

internal class TimeoutCancellationBehavior : BaseHttpHandler
{
    private readonly ILogger<TimeoutCancellationBehavior> _logger;

    public TimeoutCancellationBehavior(ILogger<TimeoutCancellationBehavior> logger) => _logger = logger;

    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        using var processingTimeoutCts = CancellationTokenSource.CreateLinkedTokenSource(ct);

        try
        {
            processingTimeoutCts.CancelAfter(request.ProcessingTimeout);
            await Next(request, processingTimeoutCts.Token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (processingTimeoutCts.IsCancellationRequested && !ct.IsCancellationRequested)
        {
            // Only the linked source fired, so the processing timeout elapsed rather than the
            // caller cancelling.
            request.SetTimeout();
            _logger.LogWarning("Request {Uri} has timed out", request.ResourceUri);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // Caller cancellation is marked Cancelled; any other OperationCanceledException
            // propagates.
            request.SetCancelled(); 
            _logger.LogWarning("Request {Uri} was cancelled", request.ResourceUri);
        }
    }
}
