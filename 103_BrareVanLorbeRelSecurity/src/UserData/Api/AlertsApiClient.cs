/*
 * Fetches the current user's alerts with an authorized GET and returns them as an array.
 */
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Security.UserData.Contracts;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal class AlertsApiClient : IAlertsApiClient
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public AlertsApiClient(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<UserAlert[]> GetUserAlerts(CancellationToken token = default)
    {
        var command = HttpRequestCommandFactory.CreateAuthorized((ResourceUri)"v1/alerts", HttpMethod.Get)
            .WithErrorResponse();
        // A missing payload becomes an empty array, so callers get a non-null array whatever the
        // outcome of the request, and they cannot tell a failure from an empty list.
        return (await _httpRequestProcessor.Execute<UserAlert[]>(command, token).ConfigureAwait(false)).Data ??
               Array.Empty<UserAlert>();
    }
}
