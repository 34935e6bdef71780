using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;

namespace LorbeRel.Infrastructure.Servers.Api;

internal class DedicatedServerProvider : IDedicatedServerProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public DedicatedServerProvider(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<DedicatedServer[]> GetAll(CancellationToken ct)
    {
        var httpRequestCommand =
            HttpRequestCommandFactory.CreateAuthorized((ResourceUri)"v1/users/dedicated-servers", HttpMethod.Get);

        var result = await _httpRequestProcessor.Execute<DedicatedServer[]>(httpRequestCommand, ct)
            .ConfigureAwait(false);

        return result.Data ?? [];
    }
}
