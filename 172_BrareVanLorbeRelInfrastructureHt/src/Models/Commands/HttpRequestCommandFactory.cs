using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

public static class HttpRequestCommandFactory
{
    /// <summary>A command that carries the user's access token.</summary>
    public static HttpRequestCommand CreateAuthorized(ResourceUri resourceUri, HttpMethod method) =>
        new(resourceUri.Unsanitized, method, requiresAuthorization: true);

    public static HttpRequestCommand CreateUnauthorized(ResourceUri resourceUri, HttpMethod method) =>
        new(resourceUri.Unsanitized, method, requiresAuthorization: false);
}
