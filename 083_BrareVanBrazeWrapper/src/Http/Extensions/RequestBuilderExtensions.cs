/*
 * Lets a builder be executed directly: it checks cancellation, calls Build, then awaits the built
 * request's own Execute.
 */
using BrareVan.BrazeWrapper.Http.Builders.Abstract;
using BrareVan.BrazeWrapper.Http.Models;

namespace BrareVan.BrazeWrapper.Http.Extensions;

internal static class RequestBuilderExtensions
{
    public static async Task<HttpResponse> Execute(this BaseRequestBuilder requestBuilder, CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        var request = requestBuilder.Build();
        
        return await request.Execute(ct).ConfigureAwait(false);
    }
}
