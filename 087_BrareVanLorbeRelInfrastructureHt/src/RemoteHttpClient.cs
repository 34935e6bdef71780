/*
 * Fulfils IHttpRequestClient by handing each query to an injected IQuerySource and copying its
 * reply into a new result. Any exception is logged with the resource address and returned as a
 * failed UnknownError result instead of being thrown.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Client;

internal class RemoteHttpClient : IHttpRequestClient
{
    private readonly IQuerySource _queries;
    private readonly ILogger<RemoteHttpClient> _logger;

    public RemoteHttpClient(IQuerySource queries, ILogger<RemoteHttpClient> logger)
    {
        _queries = queries;
        _logger = logger;
    }

    /// <summary>
    /// The default token applies only when called on the concrete class; the interface declares no
    /// default.
    /// </summary>
    public async Task<HttpRequestResult> Execute(HttpRequestQuery query, CancellationToken token = default)
    {
        try 
        {
            var result = await _queries.Query<HttpRequestQuery, HttpRequestResult>(query, err => err.LastException, token);
            return new HttpRequestResult
            {
                IsSuccess = result.IsSuccess,
                Data = result.Data,
                ErrorType = result.ErrorType,
                ErrorResponse = result.ErrorResponse,
                Properties = result.Properties
            };
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error executing the request {Uri}", query.ResourceUri);
            // Cancellation through the token also ends up here; Data, ErrorResponse and Properties
            // stay null.
            return new HttpRequestResult{ ErrorType = Models.Result.ErrorType.UnknownError, IsSuccess = false };
        }
    }
}
