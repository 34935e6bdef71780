/*
 * Wraps two authorized calls to the breach-scanner subscription endpoints through the injected
 * request processor. One call enables subscriptions and reports whether that worked, and the other
 * fetches the subscription summary contract, or null when the request fails.
 */
using System.Net.Http;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Monitor.Models;

namespace BrareVan.LorbeRel.Monitor.Data;

internal class MonitorApiClient : IMonitorApiClient
{
    private readonly IHttpRequestProcessor httpRequestProcessor;

    public MonitorApiClient(IHttpRequestProcessor httpRequestProcessor)
    {
        this.httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<bool> TryEnableSubscriptions()
    {
        var command = HttpRequestCommandFactory.CreateAuthorized(
                (ResourceUri)"v1/breach-scanner/subscriptions/enable",
                method: HttpMethod.Post)
            .WithErrorResponse();

        var result = await httpRequestProcessor.Execute(command).ConfigureAwait(false);
        // A Conflict response counts the same as success, so the caller gets true for it; every
        // other non-success status yields false.
        return result is { IsSuccess: true } or { StatusCode: System.Net.HttpStatusCode.Conflict };
    }

    public async Task<MonitorSubscriptionSummaryContract?> GetSubscriptionSummary()
    {
        var command = HttpRequestCommandFactory.CreateAuthorized(
                (ResourceUri)"v1/breach-scanner/subscriptions/summary",
                method: HttpMethod.Get)
            .WithErrorResponse();

        var result = await httpRequestProcessor.Execute<MonitorSubscriptionSummaryContract>(command).ConfigureAwait(false);
        // Data is only read on success, and any failed request comes back as null.
        return result.IsSuccess ? result.Data : null;
    }
}
