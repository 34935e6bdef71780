/*
 * Provides entry points that wrap an HttpRequest in one of several payload-specific builders, and
 * sends a request through the executor the request carries. Each builder method only constructs a
 * builder around the same request object. Execute delegates to request.Executor, so the executor
 * stored on the request decides how it is sent and retried.
 */
using BrareVan.BrazeWrapper.Http.Builders;
using BrareVan.BrazeWrapper.Http.Models;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.BrazeWrapper.Http.Extensions;

internal static class HttpRequestExtensions
{
    public static EventRequestBuilder WithEventRequestPayload(this HttpRequest request) => new(request);

    public static CardContentSyncRequestBuilder WithCardContentSyncRequestPayload(this HttpRequest request) => new(request);

    public static TemplateRequestBuilder WithTemplateRequestPayload(this HttpRequest request) => new(request);

    public static SdkConfigurationRequestBuilder WithSdkRequestPayload(this HttpRequest request) => new(request);

    public static PushDataRequestBuilder WithPushDataRequestPayload(this HttpRequest request) => new(request);

    public static PushSubscriptionRequestBuilder WithPushSubscriptionRequestPayload(this HttpRequest request) => new(request);

    public static async Task<HttpResponse> Execute(this HttpRequest request, CancellationToken ct)
    {
        return await request.Executor.Execute(request, ct).ConfigureAwait(false);
    }
}
