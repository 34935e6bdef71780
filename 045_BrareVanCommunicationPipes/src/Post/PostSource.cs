using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.Post;

/// <summary>
///     Provides functionality for managing pipe serve requests.
/// </summary>
public sealed class PostSource : IPostSource
{
    private readonly IPipeLookup _pipeLookup;
    private readonly IClientStreamPool _pool;
    private readonly IServerInfoDataCache _infoCache;
    private readonly ILogger<PostSource> _logger;

    /// <summary>
    ///     Initializes a new instance of the <see cref="PostSource" /> class.
    /// </summary>
    /// <param name="pool">The stream pool.</param>
    /// <param name="infoCache">The server info.</param>
    /// <param name="logger">The logger instance.</param>
    public PostSource(IPipeLookup pipeLookup, IClientStreamPool pool, IServerInfoDataCache infoCache,
        ILogger<PostSource> logger)
    {
        _pipeLookup = pipeLookup;
        _pool = pool;
        _infoCache = infoCache;
        _logger = logger;
    }

    /// <summary>
    ///     Post a Tuple with Item1=Request and Item2=Result
    /// </summary>
    /// <typeparam name="TRequest">Request type.</typeparam>
    /// <typeparam name="TResult">Result type.</typeparam>
    /// <param name="requestID">The request ID.</param>
    /// <param name="data">The request data.</param>
    /// <param name="pipeName">name of the pipe.</param>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>A task that represents the asynchronous operation. The task result is a result object wrapped in a <see cref="Result"/>.</returns>
    public async Task<Result<Unit, PipeError>> PostTuple<TRequest, TResult>(Guid requestID, TRequest data,
        PipePublicName? pipeName, CancellationToken ct)
    {
        // The request id is carried into every error built below, so failures can be matched to
        // this call.
        var request = IpcRequest.PostRequest<TRequest, TResult>(requestID, data);

        // Handlers are keyed by the (request, result) tuple type, so the target side must register
        // the same pair for the lookup to succeed.
        var type = TypeInformation.FromType(typeof((TRequest, TResult)));
        PipeTrace.Log.PostSourcePostStart(type.GetTypeHash(), request.Id);
        _logger.LogTrace("entering '{TypeName}'", type.TypeName);

        // An explicit pipe name skips discovery entirely; only a null name triggers a search for a
        // server that supports this tuple under "post".
        pipeName ??= await _pipeLookup.FirstSupporting(_infoCache, "post", type, ct).ConfigureAwait(false);

        // No supporting server is an ordinary error result, not a throw; the stop trace is still
        // emitted so start and stop stay paired.
        if (!pipeName.HasValue)
        {
            var error = new PipeError(request.Id, type).Add(
                new PipeInvalidOperationException($"No handler for post: '{type.TypeName}'.")
                    .WithMelranexStackTrace());
            PipeTrace.Log.PostSourcePostStop(request.Id);
            return error;
        }

        // A successful response only means the server accepted the message; handling runs later on
        // the server, so no handler outcome comes back.
        var getResult = await _pool.GetClient(pipeName.Value).WriteRequestReadResponse(request, type, ct)
            .ConfigureAwait(false);

        var result = getResult.SelectValue(response =>
        {
            // The response body is ignored on success; only a server-side error is turned into a
            // PipeError naming the pipe.
            var serverResult = response.AsResult<Unit>(_ => Unit.Default);
            return serverResult.SelectError(ex => new PipeError(request.Id, pipeName.Value, type).Add(ex));
        });

        _logger.LogTrace("exiting '{TypeName}'", type.TypeName);
        PipeTrace.Log.PostSourcePostStop(request.Id);
        return result;
    }
}
