/*
 * Requests a link with an authorized POST and returns it as a string.
 */
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal class UserTrustPilotProvider : IUserTrustPilotProvider
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public UserTrustPilotProvider(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<string> GetTrustPilotLink(CancellationToken ct)
    {
        var httpRequestCommand =
            HttpRequestCommandFactory.CreateAuthorized((ResourceUri)"v1/users/trust-pilot", HttpMethod.Post);

        var trustPilot = (await _httpRequestProcessor.Execute<TrustPilot>(httpRequestCommand, ct)
            .ConfigureAwait(false)).Data;

        // An empty string stands for both a response without data and one without a link, so
        // callers cannot tell those apart from a failed request.
        return trustPilot?.Link ?? string.Empty;
    }
}
