/*
 * Requests the user's service entries with a GET to v1/users/services, built by CreateAuthorized
 * with an error response attached, and runs it through the injected request processor.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Api.Clients;

internal class ServicesApiClient : IServicesApiClient
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public ServicesApiClient(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<UserServices[]> GetUserServices(CancellationToken token = default)
    {
        var command = HttpRequestCommandFactory.CreateAuthorized((ResourceUri)"v1/users/services", HttpMethod.Get)
                                                .WithErrorResponse();
        var result = await _httpRequestProcessor.Execute<UserServices[]>(command, token).ConfigureAwait(false);
        // A null data payload gives an empty array, so callers need no null check before
        // enumerating the result.
        return result.Data ?? [];
    }
}
