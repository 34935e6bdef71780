using System.Net.Http;
using BrareVan.BrazeWrapper.Http;

namespace BrareVan.LorbeRel.BrazeNotifications.SdkImplementations;

/// <summary>
/// Sends the wrapper's prepared requests with the app's HTTP client, headers included.
/// </summary>
internal sealed class BrazeHttpClient(IHttpClientFactory httpClientFactory) : IHttpClient
{
    public Task<HttpResponseMessage> SendAsync(PreparedHttpRequest request, CancellationToken ct)
    {
        var message = new HttpRequestMessage(request.Method, request.RequestUri) { Content = request.Content };
        foreach (var (name, value) in request.Headers)
        {
            if (!message.Headers.TryAddWithoutValidation(name, value))
            {
                message.Content?.Headers.TryAddWithoutValidation(name, value);
            }
        }

        return httpClientFactory.CreateClient(nameof(BrazeHttpClient)).SendAsync(message, ct);
    }
}
