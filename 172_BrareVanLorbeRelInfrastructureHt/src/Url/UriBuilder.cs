using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

namespace BrareVan.LorbeRel.Infrastructure.Http.Url;

/// <summary>
/// https://{host}/{resource}?{query}; a resolved IP address takes the host's place (its port stays).
/// </summary>
internal class UriBuilder : IUriBuilder
{
    public Uri Build(HttpRequestCommand command)
    {
        var baseUri = command.PreparedRequest.BaseUri;
        var resource = new ResourceUriBuilder(command.ResourceUri).AddParameters(command.QueryParameters).Build();
        var uri = new PreparedUri(baseUri, resource).Unsanitized;
        return baseUri.IPAddress is null ? uri : new System.UriBuilder(uri) { Host = baseUri.IPAddress.ToString() }.Uri;
    }
}
