/*
 * Before passing an HTTP request command on, lets every registered header setter modify it, in the
 * order the enumerable yields them, then returns the next stage's task directly without awaiting
 * it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Headers;

internal class RequestHeaderBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    where TRequest : HttpRequestCommand
{
    private readonly IEnumerable<IRequestHeaderSetter> _requestHeaderProcessors;

    public RequestHeaderBehavior(IEnumerable<IRequestHeaderSetter> requestHeaderProcessors)
    {
        _requestHeaderProcessors = requestHeaderProcessors;
    }

    public Task<TResponse> Handle(
        TRequest request, CancellationToken cancellationToken, RequestHandlerDelegate<TResponse> next)
    {
        foreach (var requestHeaderProcessor in _requestHeaderProcessors)
        {
            // Setters run synchronously on the same request object, so each one sees what earlier
            // setters wrote.
            requestHeaderProcessor.Process(request);
        }

        return next();
    }
}
