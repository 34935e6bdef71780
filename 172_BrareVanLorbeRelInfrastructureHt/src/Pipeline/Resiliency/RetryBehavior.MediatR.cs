/*
 * Re-runs the remaining pipeline for an HTTP request command until its state reports success or
 * the retry policy refuses another attempt. After each failure it logs a warning with the attempt
 * count, then awaits the policy's answer on whether to continue. The last response is returned
 * either way.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Resiliency;

internal class RetryBehavior<TRequest, TResponse> :
    IPipelineBehavior<TRequest, TResponse> where TRequest : HttpRequestCommand
{
    private readonly IRetryPolicy _retryPolicy;
    private readonly ILogger<RetryBehavior<TRequest, TResponse>> _logger;

    public RetryBehavior(IRetryPolicy retryPolicy, ILogger<RetryBehavior<TRequest, TResponse>> logger)
    {
        _retryPolicy = retryPolicy;
        _logger = logger;
    }

    public async Task<TResponse> Handle(TRequest request, CancellationToken cancellationToken, RequestHandlerDelegate<TResponse> next)
    {
        var attempt = 0;
        TResponse response;
        do
        {
            // Success or failure is read from request.State, which the inner stages update.
            response = await next().ConfigureAwait(false);

            if (request.State.IsSuccess)
            {
                break;
            }

            // attempt is incremented inside the log call, so the first failure logs 1 and the
            // policy receives a context with 1, the second failure 2, and so on.
            _logger.LogWarning(
                "Request {Uri} failed, attempt {No}, status code: {Code}",
                request.ResourceUri,
                ++attempt,
                request.State.StatusCode);
        } while(await _retryPolicy.WaitForRetryPermission(new RetryContext(request, attempt)).ConfigureAwait(false));

        return response;
    }
}
