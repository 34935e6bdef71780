/*
 * Issues two authorized breach-scanner calls through the shared HTTP request processor: a POST
 * that enables subscriptions and a GET that fetches the subscription summary. Each call builds a
 * command from the factory, applies WithErrorResponse, and awaits Execute without resuming on the
 * captured context. The enable call reduces the result to a bool. The summary call returns the
 * typed body for the adapter to validate.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.DarkWebMonitor.Services.Api;

internal class UcpDarkWebMonitorApiClient : IUcpDarkWebMonitorApiClient
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public UcpDarkWebMonitorApiClient(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<bool> TryEnableSubscriptions()
    {
        BrareVan.LorbeRel.Infrastructure.Http.Models.Commands.HttpRequestCommand command =
            HttpRequestCommandFactory
                .CreateAuthorized((ResourceUri)"v1/breach-scanner/subscriptions/enable", HttpMethod.Post)
                .WithErrorResponse();

        HttpRequestResult result =
            await _httpRequestProcessor.Execute(command).ConfigureAwait(false);

        // A 409 Conflict counts as success, the same as any successful result; a null result or
        // any other status yields false.
        return result is { IsSuccess: true } || result?.StatusCode == HttpStatusCode.Conflict;
    }

    public async Task<DarkWebMonitorSubscriptionSummaryContract?> GetSubscriptionSummary()
    {
        BrareVan.LorbeRel.Infrastructure.Http.Models.Commands.HttpRequestCommand command =
            HttpRequestCommandFactory
                .CreateAuthorized((ResourceUri)"v1/breach-scanner/subscriptions/summary", HttpMethod.Get)
                .WithErrorResponse();

        var response =
            await _httpRequestProcessor.Execute<DarkWebMonitorSubscriptionSummaryContract>(command).ConfigureAwait(false);
        // Only the deserialized body is returned; the status code is not checked here.
        return response.Data;
    }
}
