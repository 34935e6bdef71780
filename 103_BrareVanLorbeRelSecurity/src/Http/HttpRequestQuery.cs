/*
 * Carries the resource URI, HTTP method and optional subdomain for one proxied request.
 */
using MediatR;

namespace BrareVan.LorbeRel.Security.Http;

internal class HttpRequestQuery : IRequest
{
    public required string ResourceUri { get; init; }

    public required HttpMethod Method { get; init; }

    public string? Subdomain { get; init; }
}
