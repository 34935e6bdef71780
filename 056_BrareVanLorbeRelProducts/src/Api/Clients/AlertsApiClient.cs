/*
 * Requests the alert list with a GET to v1/alerts, built by CreateAuthorized with an error
 * response attached, and runs it through the injected request processor. Nothing else is done with
 * the result besides replacing missing data.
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
        var result = await _httpRequestProcessor.Execute<UserAlert[]>(command, token).ConfigureAwait(false);
        // Null data becomes an empty array, so callers never receive null and can enumerate
        // without a check.
        return result.Data ?? [];
    }
}
