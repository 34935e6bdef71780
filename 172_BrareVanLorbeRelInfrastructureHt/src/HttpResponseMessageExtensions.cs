using System.Net.Http;

namespace BrareVan.LorbeRel.Infrastructure.Http;

internal static class HttpResponseMessageExtensions
{
    /// <summary>
    /// Replaces the response content with an in-memory copy (with its headers), so the body can
    /// still be read after the connection is released. The client has already read the body, so
    /// this does not block.
    /// </summary>
    public static HttpResponseMessage WithClonedContent(this HttpResponseMessage response)
    {
        var content = new ByteArrayContent(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
        foreach (var header in response.Content.Headers)
        {
            content.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }

        response.Content = content;
        return response;
    }
}
