/*
 * Applies every registered header setter to the request in enumeration order, then passes it on.
 * Process is called without awaiting its returned task, so only work a setter completes before
 * returning is in place when the next handler runs.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Headers;

internal class RequestHeaderBehavior : BaseHttpHandler
{
    private readonly IEnumerable<IRequestHeaderSetter> _requestHeaderProcessors;

    public RequestHeaderBehavior(IEnumerable<IRequestHeaderSetter> requestHeaderProcessors)
    {
        _requestHeaderProcessors = requestHeaderProcessors;
    }

    public override Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        foreach (var requestHeaderSetter in _requestHeaderProcessors)
        {
            requestHeaderSetter.Process(request);
        }

        return Next(request, ct);
    }
}
