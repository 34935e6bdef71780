/*
 * Runs an HttpRequest asynchronously; it has the same signature as IHttpRequestExecutor.
 */
using BrareVan.BrazeWrapper.Http.Models;

namespace BrareVan.BrazeWrapper.Http;

internal interface IDeferredRetryExecutor
{
    public Task<HttpResponse> Execute(HttpRequest request, CancellationToken ct);
}
