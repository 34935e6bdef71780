/*
 * Server side of queries. It keeps one handler per request/result pair, accepts requests whose
 * MessageType is "query", lists its types under "query", and returns the handler's string result
 * in the Ok response. Serve resolves the "type" header and runs the handler under a
 * timeout-limited token. Each outcome maps to a response and a trace stop code: -1 for a missing
 * header, -2 for no handler, the exception's type hash on failure, -3 for a null result and 0 on
 * success.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.Pipes.Trace;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.PubSub;

public sealed class ServeQueryTarget : IQueryTarget, IServeRequest<IpcRequest, IpcResponse>, IProvideServerInfo
{
    private readonly QueryHandlers _queries;
    private readonly ILogger<ServeQueryTarget> _logger;

    public ServeQueryTarget(ILogger<ServeQueryTarget> logger)
    {
        _queries = new QueryHandlers();
        _logger = logger;
    }

    [Obsolete("use overload with cancellation token", true)]
    public void Add<T, R>(Func<T, Task<R>> handler) where T : IQueryRequest<R>
    {
        // Wraps a token-less handler so that it ignores the token. Because the Obsolete error flag
        // is true, calls to this overload do not compile.
        Add<T, R>((t, ct) => handler(t));
    }

    public void Add<T, R>(Func<T, CancellationToken, Task<R>> handler)
    {
        // Both the request type and the result type must pass validation before the handler is
        // stored.
        PubSubTypeValidator.ThrowWhenTypeIsNotJsonSerializable(typeof(T));
        PubSubTypeValidator.ThrowWhenTypeIsNotJsonSerializable(typeof(R));
        // Logged under the Query<T, R> name, which is also the type QuerySource looks up first.
        _logger.LogDebug("'{TypeName}' handler add", typeof(Query<T, R>).GetReadableName());
        _queries.Add(handler);
    }

    public void Remove<T, R>()
    {
        _logger.LogDebug("'{TypeName}' handler remove", typeof(Query<T, R>).GetReadableName());
        _queries.Remove<T, R>();
    }

    public bool IsFit(IpcRequest request)
    {
        return request.MessageType == "query";
    }

    public async Task<IpcResponse> Serve(IpcRequest request, TimeSpan timeout, CancellationToken ct)
    {
        var typeHash = request.GetTypeHash();
        PipeTrace.Log.QueryTargetServeStart(typeHash, request.Id);

        var typeName = request.GetHeader("type");
        if (typeName is null)
        {
            PipeTrace.Log.QueryTargetServeStop(typeHash, result: -1, request.Id);
            return IpcResponse.ServerError("Query type name is missing in the request.");
        }

        var queryType = TypeInformation.FromString(typeName);
        var handler = _queries.TryGet(queryType);
        if (handler is null)
        {
            _logger.LogTrace("Query '{TypeName}' handler is missing. Make sure 'Add' is called", queryType.TypeName);
            PipeTrace.Log.QueryTargetServeStop(typeHash, result: -2, request.Id);
            return IpcResponse.Nop;
        }

        _logger.LogDebug("Handling Query (serving) '{QueryType}'", queryType.TypeName);
        // The stored handler takes the raw body and yields a string, which is sent back unchanged
        // in the Ok response.
        string result;
        try
        {
            using var cts = ct.WithTimeout(timeout);
            result = await handler(request.Body, cts.Token)
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            PipeTrace.Log.QueryTargetServeStop(typeHash, result: ex.GetTypeHash(), request.Id);
            return IpcResponse.ServerError(ex);
        }

        _logger.LogDebug("Handling Query (finished) '{QueryType}'", queryType.TypeName);
        // A null string from the handler becomes a ServerError with code -3 and not an Ok with no
        // payload.
        if (result == null)
        {
            PipeTrace.Log.QueryTargetServeStop(typeHash, result: -3, request.Id);
            return IpcResponse.ServerError("Query produced null result or null was passed as an argument.");
        }

        PipeTrace.Log.QueryTargetServeStop(typeHash, result: 0, request.Id);
        return IpcResponse.Ok(result);
    }

    public TypeSetInformation GetInformation()
    {
        return new TypeSetInformation("query", _queries.GetTypes());
    }
}
