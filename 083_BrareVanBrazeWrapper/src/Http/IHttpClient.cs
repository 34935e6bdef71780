namespace BrareVan.BrazeWrapper.Http;

/// <summary>
/// HTTP client abstraction used by the Braze wrapper.
/// </summary>
/// <remarks>
/// This interface exists to allow the implementation to be swapped out more easily to support multiple platforms.<br/>
/// Single responsibility: execute HTTP requests and return the raw <see cref="HttpResponseMessage"/>.
/// </remarks>
public interface IHttpClient
{
    /// <summary>
    /// Sends an HTTP request using the configured message handler chain.
    /// </summary>
    /// <param name="request">Request prepared by the wrapper.</param>
    /// <param name="ct">Cancellation token for the request.</param>
    /// <returns>The HTTP response message.</returns>
    Task<HttpResponseMessage> SendAsync(PreparedHttpRequest request, CancellationToken ct);
}
