/*
 * Gates a request behind a series of pre-checks before letting it continue down the chain. Each
 * check is executed in turn and may let the request continue, stop it (optionally setting an
 * error), or ask for a delay. A check asking for a delay is re-executed every five seconds until
 * it returns something else. The first check that does not continue ends processing without
 * calling the next handler.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Gates;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Gates;

internal class RequestPreCheckBehavior : BaseHttpHandler
{
    private readonly IEnumerable<IHttpRequestPreCheck> _preRequestGateChecks;
    private readonly ILogger _logger;
    private static readonly TimeSpan _executionRetryDelay = TimeSpan.FromSeconds(5);

    public RequestPreCheckBehavior(IEnumerable<IHttpRequestPreCheck> preRequestGateChecks, ILogger<RequestPreCheckBehavior> logger)
    {
        _preRequestGateChecks = preRequestGateChecks;
        _logger = logger;
    }

    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        foreach (var preRequestGateCheck in _preRequestGateChecks)
        {
            var result = await GetCheckResult(preRequestGateCheck, ct).ConfigureAwait(false);

            if (result.Continue)
            {
                continue;
            }

            // A stop without OverrideError returns with the request state unchanged.
            if (result.OverrideError)
            {
                _logger.LogDebug("Error overriden by {Check}, new value: {Error}", preRequestGateCheck.GetType().Name, result.ErrorToReturn);

                request.SetError(result.ErrorToReturn);
            }

            return;
        }

        await Next(request, ct).ConfigureAwait(false);
    }

    private async ValueTask<PreRequestGateResult> GetCheckResult(IHttpRequestPreCheck requestPreCheck, CancellationToken ct)
    {
        var result = requestPreCheck.Execute();

        try
        {
            while (result.Continuation == PreRequestContinuation.Delay)
            {
                _logger.LogDebug("Delaying before checking again");
                await Task.Delay(_executionRetryDelay, ct).ConfigureAwait(false);
                result = requestPreCheck.Execute();
            }
            
            return result;
        }
        catch (OperationCanceledException)
        {
            // Cancellation during a wait becomes a stop carrying the last result's error, instead
            // of propagating the exception.
            return PreRequestGateResult.Stop(result.ErrorToReturn);
        }
    }
}
