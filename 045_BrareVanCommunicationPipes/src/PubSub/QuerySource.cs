/*
 * Client side of queries. It finds a pipe whose server lists a handler for the request type, sends
 * the request through a pooled client, and turns the reply into a typed value or a PipeError.
 * TryQuery first looks up Query<T, R>. If no server lists that type, it tries plain T and rebuilds
 * the request under that type. Query<T, R> unwraps the result and uses a caller-supplied function
 * to turn errors into exceptions, while the obsolete overload keys on the request's runtime type.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;
using System;
using System.Threading;
using System.Text.Json;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.PubSub;

public sealed class QuerySource : IQuerySource
{
    private readonly IPipeLookup _pipeLookup;
    private readonly IClientStreamPool _pool;
    private readonly IServerInfoDataCache _serverInfoDataCache;
    private readonly ILogger<QuerySource> _logger;

    public QuerySource(IPipeLookup pipeLookup, IClientStreamPool pool, IServerInfoDataCache serverInfoDataCache, ILogger<QuerySource> logger)
    {
        _pipeLookup = pipeLookup;
        _pool = pool;
        _serverInfoDataCache = serverInfoDataCache;
        _logger = logger;
    }

    [Obsolete("use overload with error transformation", true)]
    public async Task<R> Query<R>(IQueryRequest<R> request, CancellationToken ct)
    {
        // Keys on request.GetType(), the runtime class, and not on a Query<T, R> pair as TryQuery
        // does.
        var requestType = TypeInformation.FromType(request.GetType());
        var queryRequest = IpcRequest.QueryRequest(request, requestType);
        _logger.LogTrace("entering '{TypeName}' (obsolete)", requestType.TypeName);

        var pipeName = await _pipeLookup.FirstSupporting(_serverInfoDataCache, "query", requestType, ct)
            .ConfigureAwait(false);
        if (pipeName is null)
        {
            // No pipe lists this type. Unlike TryQuery, this obsolete path throws here and does
            // not return an error.
            throw new PipeInvalidOperationException($"No handler for {"query"}: '{requestType.TypeName}'");
        }

        var response = await _pool
            .GetClient(pipeName.Value)
            .WriteRequestReadResponse(queryRequest, requestType, ct)
            .ConfigureAwait(false);

        var result = response.SelectValue(response =>
            response
                .AsResult<R>(value => JsonSerializer.Deserialize<R>(value))
                .SelectError(ex =>
                    new PipeError(queryRequest.Id, pipeName.Value, requestType)
                        .Add(ex)));

        _logger.LogTrace("exiting '{TypeName}' (obsolete)", requestType.TypeName);
        // On failure, the function given to GetValue logs the PipeError and hands back its last
        // exception.
        return result.GetValue(err => err.Log(_logger).LastException);
    }

    public async Task<R> Query<T, R>(T request, Func<PipeError, Exception> toException, CancellationToken ct)
    {
        var result = await TryQuery<T, R>(request, ct).ConfigureAwait(false);
        // toException decides which exception the caller gets when TryQuery returns a PipeError.
        return result.GetValue(err => toException(err));
    }

    internal async Task<Result<R, PipeError>> TryQuery<T, R>(T request, CancellationToken ct)
    {
        // The lookup type names both the request and the result types. Its hash tags the start and
        // stop trace events, even when the fallback below switches the request to typeOld.
        var type = TypeInformation.FromType(typeof(Query<T, R>));
        var typeHash = type.GetTypeHash();
        var queryRequest = IpcRequest.QueryRequest(request, type);

        PipeTrace.Log.QuerySourceQueryStart(queryRequest.Id, typeHash);

        var pipeName = await _pipeLookup
            .FirstSupporting(_serverInfoDataCache, "query", type, ct)
            .ConfigureAwait(false);

        if (pipeName is null)
        {
            // For compatibility reasons query handlers might not be registered as `Query<T, R>`, trying this as well.
            var typeOld = TypeInformation.FromType(typeof(T));
            pipeName = await _pipeLookup
                .FirstSupporting(_serverInfoDataCache, "query", typeOld, ct)
                .ConfigureAwait(false);
            if (pipeName is not null)
            {
                _logger.LogWarning("type '{TypeNameOld}' registered as query should be registered as `{TypeName}` instead, using unchecked query handler",
                    typeOld.TypeName,
                    type.TypeName);
                // Rebuilds the request so that it is tagged with plain T, the type this server
                // listed. The pipe call and any PipeError below still use the Query<T, R> type.
                queryRequest = IpcRequest.QueryRequest(request, typeOld);
            }
        }

        // Neither type was found. The stop event is still emitted so that the start has a matching
        // stop, and the error is returned, not thrown.
        if (pipeName is null)
        {
            PipeTrace.Log.QuerySourceQueryStop(queryRequest.Id, typeHash);
            return new PipeError(queryRequest.Id, type)
                .Add(new PipeInvalidOperationException($"No handler for {"query"}: '{type.TypeName}'.")
                    .WithMelranexStackTrace());
        }

        var response = await _pool
            .GetClient(pipeName.Value)
            .WriteRequestReadResponse(queryRequest, type, ct)
            .ConfigureAwait(false);

        // The reply text goes through DeserializeNoNull. A failure there becomes a PipeError that
        // carries the request id, the pipe name and the Query<T, R> type.
        var result = response.SelectValue(response =>
            response
                .AsResult<R>(value => DeserializeNoNull<R>(value))
                .SelectError(ex =>
                    new PipeError(queryRequest.Id, pipeName.Value, type)
                        .Add(ex)));

        PipeTrace.Log.QuerySourceQueryStop(queryRequest.Id, typeHash);

        return result;
    }

    /// <summary>
    /// Turns a JSON null into a PipeNullJsonException. For example, the text "null" with a
    /// reference type T yields an error and not a null value. A value type never takes this branch.
    /// Exceptions that JsonSerializer throws on malformed text are not caught here.
    /// </summary>
    internal static Result<T, PipeException> DeserializeNoNull<T>(string value)
    {
        var jsonNoNull = JsonSerializer.Deserialize<T>(value);
        if (jsonNoNull is null)
        {
            return new PipeNullJsonException($"query handler expected result of '{typeof(T).Name}' but got null.")
                .WithMelranexStackTrace();
        }

        return jsonNoNull;
    }
}
