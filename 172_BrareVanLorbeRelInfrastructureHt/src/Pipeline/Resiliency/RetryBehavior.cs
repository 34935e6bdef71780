/*
 * Runs the rest of the chain at least once and repeats it while the retry policy grants
 * permission, stopping at the first success. The attempt counter counts failures so far: the
 * policy is asked with 1 after the first failure and with 2 after the second.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Resiliency;

internal class RetryBehavior : BaseHttpHandler
{
    private readonly IRetryPolicy _retryPolicy;
    private readonly ILogger<RetryBehavior> _logger;

    public RetryBehavior(IRetryPolicy retryPolicy, ILogger<RetryBehavior> logger)
    {
        _retryPolicy = retryPolicy;
        _logger = logger;
    }

    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        var retryAttempts = 0;

        do
        {
            await Next(request, ct).ConfigureAwait(false);

            if (request.State.IsSuccess)
            {
                break;
            }

            // The counter is incremented inside this log call, so this call must stay ahead of the
            // policy check.
            _logger.LogWarning("Request {Uri} failed, attempt {No}, status code: {Code}", request.ResourceUri, ++retryAttempts, request.State.StatusCode);
        }
        while (await _retryPolicy.WaitForRetryPermission(new RetryContext(request, retryAttempts), ct).ConfigureAwait(false));
    }
}
