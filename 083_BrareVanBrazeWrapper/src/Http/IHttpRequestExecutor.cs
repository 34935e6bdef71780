using BrareVan.BrazeWrapper.Http.Models;

namespace BrareVan.BrazeWrapper.Http;

internal interface IHttpRequestExecutor
{
    /// <exception cref="OperationCanceledException">If <see cref="CancellationToken"/> is cancelled.</exception>
    /// <exception cref="BrazeProcessingException">When error occurred during Braze response/request processing.</exception>
    public Task<HttpResponse> Execute(HttpRequest request, CancellationToken ct);
}
