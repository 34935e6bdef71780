/*
 * Runs each registered pre-request gate in sequence before the rest of the pipeline. The first
 * gate that says stop ends the request with default and can replace the request's error. A gate
 * may ask to be polled again: it is re-run every five seconds until it gives another answer or the
 * request's token is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Gates;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Gates
{
    internal class RequestPreCheckBehavior<TRequest, TResponse>(
        IEnumerable<IHttpRequestPreCheck> preRequestGateChecks,
        ILogger<RequestPreCheckBehavior<TRequest, TResponse>> logger
    ) : IPipelineBehavior<TRequest, TResponse>
        where TRequest : HttpRequestCommand
    {
        /// <summary>
        /// Fixed wait between re-runs of a check that answered Delay.
        /// </summary>
        private static readonly TimeSpan _executionRetryDelay = TimeSpan.FromSeconds(5);
        private readonly IEnumerable<IHttpRequestPreCheck> _preRequestGateChecks = preRequestGateChecks;
        private readonly ILogger _logger = logger;

        /// <summary>
        /// Checks run in enumeration order. With no registered checks, next() is called directly.
        /// </summary>
        public async Task<TResponse> Handle(TRequest request, CancellationToken cancellationToken, RequestHandlerDelegate<TResponse> next)
        {
            foreach (var preRequestGateCheck in _preRequestGateChecks)
            {
                var result = await GetCheckResult(preRequestGateCheck, request.State.CancellationToken).ConfigureAwait(false);
                if (!result.Continue)
                {
                    // A stop without OverrideError returns default and leaves any existing error
                    // on the request unchanged.
                    if (result.OverrideError)
                    {
                        _logger.LogDebug("Error overriden by {Check}, new value: {Error}", preRequestGateCheck.GetType().Name, result.ErrorToReturn);
                        request.SetError(result.ErrorToReturn);
                    }
                    return default;
                }
            }
            return await next().ConfigureAwait(false);
        }

        /// <summary>
        /// Example: a check answering Delay, Delay, then Continue is executed three times, with
        /// about ten seconds of waiting. Execute is synchronous and has no cap on how many times it
        /// is repeated.
        /// </summary>
        private async ValueTask<PreRequestGateResult> GetCheckResult(IHttpRequestPreCheck requestPreCheck, CancellationToken ct)
        {
            // This first call is outside the try, and only OperationCanceledException is caught
            // below, so any other exception from Execute propagates.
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
                // Cancellation during a delay becomes a Stop that carries the error from the last
                // Delay result.
                return PreRequestGateResult.Stop(result.ErrorToReturn);
            }
        }
    }
}
