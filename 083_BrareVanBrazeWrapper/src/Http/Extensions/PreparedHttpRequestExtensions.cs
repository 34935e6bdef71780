namespace BrareVan.BrazeWrapper.Http.Extensions;

/// <summary>
/// Provides extensions to <see cref="PreparedHttpRequest"/>.
/// </summary>
public static class PreparedHttpRequestExtensions
{
    /// <summary>
    /// Initializes <see cref="HttpRequestMessage"/> and injects request into it.
    /// </summary>
    public static HttpRequestMessage GetHttpRequestMessage(this PreparedHttpRequest preparedHttpRequest)
    {
        var httpMessage = new HttpRequestMessage(preparedHttpRequest.Method, preparedHttpRequest.RequestUri);
        // The content object is shared, not copied, so disposing this message also disposes the
        // prepared request's content.
        httpMessage.Content = preparedHttpRequest.Content;

        SetHttpRequestHeaders(preparedHttpRequest, httpMessage);

        return httpMessage;
    }

    /// <summary>
    /// Adds <see cref="PreparedHttpRequest.Headers"/> to received <see cref="HttpRequestMessage"/>.
    /// </summary>
    public static void SetHttpRequestHeaders(this PreparedHttpRequest preparedHttpRequest, HttpRequestMessage requestMessage)
    {
        foreach (var (name, value) in preparedHttpRequest.Headers)
        {
            // Headers.Add validates names and throws for content headers or duplicate single-value
            // headers, so the prepared headers must only hold request headers.
            requestMessage.Headers.Add(name, value);
        }
    }
}
