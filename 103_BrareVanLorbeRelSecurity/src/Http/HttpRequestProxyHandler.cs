/*
 * Exposes outgoing HTTP requests as a query on a query target: after startup it registers a
 * handler for HttpRequestQuery, and Dispose removes that registration. The handler builds a
 * request command with the factory's unauthorized variant from the query's resource URI and
 * method, and adds the subdomain only when one is given. It then runs the command through the HTTP
 * request processor, reading the response body as a string, and copies the outcome into an
 * HttpRequestResult.
 */
using MediatR;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Security.Http;

internal class HttpRequestProxyHandler : IAfterStartup, IDisposable
{
    private readonly IQueryTarget _queries;
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public HttpRequestProxyHandler(
        IQueryTarget queries,
        IHttpRequestProcessor httpRequestProcessor)
    {
        _queries = queries;
        _httpRequestProcessor = httpRequestProcessor;
    }

    public Task OnAfterStartup()
    {
        _queries.Add<HttpRequestQuery, HttpRequestResult>(ExecuteHttpRequest);
        return Task.CompletedTask;
    }

    private async Task<HttpRequestResult> ExecuteHttpRequest(HttpRequestQuery arg, CancellationToken ct)
    {
        var command = HttpRequestCommandFactory.CreateUnauthorized((ResourceUri)arg.ResourceUri, arg.Method);
        if (arg.Subdomain is not null)
        {
            command.WithSubdomain(arg.Subdomain);
        }

        var result = await _httpRequestProcessor.Execute<string>(command, CancellationToken.None)
            .ConfigureAwait(false);

        // Only these five members of the processor result reach the query caller.
        return new HttpRequestResult
        {
            ErrorResponse = result.ErrorResponse,
            ErrorType = result.ErrorType,
            Properties = result.Properties,
            Data = result.Data,
            IsSuccess = result.IsSuccess
        };
    }

    public void Dispose()
    {
        _queries.Remove<HttpRequestQuery, HttpRequestResult>();
    }
}
