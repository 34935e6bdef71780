/*
 * Runs after the rest of the pipeline for an HTTP request command and, only when the request ended
 * with ErrorType.UnknownError, asks the registered post-checks in order whether a more specific
 * error applies. The first check that reports Override replaces the request's error through
 * SetError and stops the loop, and the response object itself is returned unchanged in every case.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Gates;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Gates;

internal class RequestPostCheckBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    where TRequest : HttpRequestCommand
{
    private readonly IEnumerable<IHttpRequestPostCheck> _postRequestChecks;
    private readonly ILogger _logger;

    public RequestPostCheckBehavior(
        IEnumerable<IHttpRequestPostCheck> postRequestChecks, ILogger<RequestPostCheckBehavior<TRequest, TResponse>> logger)
    {
        _postRequestChecks = postRequestChecks;
        _logger = logger;
    }

    public async Task<TResponse> Handle(
        TRequest request, CancellationToken cancellationToken, RequestHandlerDelegate<TResponse> next)
    {
        // The inner stages run first, so the request's state reflects the finished attempt before
        // any check looks at it.
        var response = await next().ConfigureAwait(false);

        if (request.State.ErrorType != ErrorType.UnknownError)
        {
            return response;
        }

        foreach (var check in _postRequestChecks)
        {
            var result = check.Execute();
            if (result.Override)
            {
                _logger.LogDebug("Error overriden by {Check}, previous value: {PreviousError}, new value: {Error}",
                    result.GetType().Name, request.State.ErrorType, result.ErrorType);

                request.SetError(result.ErrorType);
                break;
            }
        }

        return response;
    }
}
