/*
 * After the rest of the chain runs, lets registered post-checks replace a generic UnknownError
 * with a more specific error type. Checks are tried in enumeration order, and the first one that
 * asks to override wins; later checks are not consulted. Requests with any other error state, or
 * none, are left untouched.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Gates;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Gates;

internal class RequestPostCheckBehavior : BaseHttpHandler
{
    private readonly IEnumerable<IHttpRequestPostCheck> _postRequestChecks;
    private readonly ILogger _logger;

    public RequestPostCheckBehavior(IEnumerable<IHttpRequestPostCheck> postRequestChecks, ILogger<RequestPostCheckBehavior> logger)
    {
        _postRequestChecks = postRequestChecks;
        _logger = logger;
    }

    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        await Next(request, ct).ConfigureAwait(false);

        // Only UnknownError is reinterpreted; a specific error already set by an inner handler is
        // kept.
        if (request.State.ErrorType != ErrorType.UnknownError)
        {
            return;
        }

        foreach (var postRequestGateCheck in _postRequestChecks)
        {
            var postRequestErrorCheckResult = postRequestGateCheck.Execute();

            if (!postRequestErrorCheckResult.Override)
            {
                continue;
            }
            
            _logger.LogDebug("Error overriden by {Check}, previous value: {PreviousError}, new value: {Error}", postRequestErrorCheckResult.GetType().Name, request.State.ErrorType, postRequestErrorCheckResult.ErrorType);

            request.SetError(postRequestErrorCheckResult.ErrorType);
            break;
        }
    }
}
