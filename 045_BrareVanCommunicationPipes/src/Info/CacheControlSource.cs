using System.Text.Json;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Post;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.Info;

/// <summary>
/// A source of cache control messages, responsible for their composition and distribution
/// </summary>
public sealed class CacheControlSource : ICacheControlSource
{
    private readonly IPipeLookup _pipeLookup;
    private readonly IClientStreamPool _pool;
    private readonly PipeServerSettings _serverSettings;
    private readonly ILogger<CacheControlSource> _logger;

    internal record struct PipeNameInfo(PipePublicName PipeName, ServerInfoData? ServerInfo);

    /// <summary>
    ///     Initializes a new instance of the <see cref="CacheControlSource" /> class.
    /// </summary>
    /// <param name="pool">The pool used to communicate with opposite end of this pipe.</param>
    /// <param name="serverSettings">The server settings.</param>
    /// <param name="logger">The logger instance.</param>
    public CacheControlSource(
        IPipeLookup pipeLookup,
        IClientStreamPool pool,
        PipeServerSettings serverSettings,
        ILogger<CacheControlSource> logger)
    {
        _pipeLookup = pipeLookup;
        _pool = pool;
        _serverSettings = serverSettings;
        _logger = logger;
    }

    private async Task<PipeNameInfo> TryRemove(IpcRequest request, PipePublicName pipeName,
        TypeInformation type, CancellationToken ct)
    {
        // Unavailable pipes are skipped without a request; a null ServerInfo keeps them out of the
        // result.
        if (!pipeName.IsAvailable())
        {
            return new PipeNameInfo(pipeName, null);
        }

        var getResult = await _pool.GetClient(pipeName).WriteRequestReadResponse(request, type, ct)
            .ConfigureAwait(false);
        var removeResult = getResult.SelectValue(response =>
        {
            var serverResult = response.AsResult<ServerInfoData>(v => JsonSerializer.Deserialize<ServerInfoData>(v));
            return serverResult.SelectError(ex => new PipeError(request.Id, pipeName, type).Add(ex));
        });
        // A failed pipe is logged and yields null, so one unreachable server does not fail the
        // whole RemoveAll.
        var serverInfo = removeResult.GetValueOr(err =>
        {
            err.Log(_logger);
            return null;
        });

        return new PipeNameInfo(pipeName, serverInfo);
    }

    /// <summary>
    /// Removes entries for all known pipes. Currently used on client side do evict all server info
    /// about any known pipes. For server side its a suicide note, but does not interfere with the
    /// operation of the server.
    /// </summary>
    /// <returns>Removed servers with their data (useful in the client case for unsubscription).</returns>
    public async Task<IReadOnlyDictionary<PipePublicName, ServerInfoData>> RemoveAll(CancellationToken ct)
    {
        PipeTrace.Log.CacheControlRemoveAllStart();
        var removals = new Dictionary<PipePublicName, ServerInfoData>();

        // The message carries this server's own base name, telling receivers which entry to evict.
        var cacheControl = new CacheControl(_serverSettings.ServerNamePublic.BaseName, CacheOperation.Remove);
        var type = TypeInformation.FromType(typeof(CacheControl));
        var request = IpcRequest.CacheControlRequest(cacheControl);

        // One request instance is shared by every per-pipe task, so all pipes see the same request
        // id.
        var tasks = _pipeLookup.GetPipeNamesObserved().AsTasks(async (pipeName, o) =>
            await TryRemove(request, pipeName, type, o).ConfigureAwait(false), ct);

        // All requests are already running; awaiting in order only collects results and does not
        // serialize the calls.
        foreach (var task in tasks)
        {
            var pipeInfo = await task.ConfigureAwait(false);
            if (pipeInfo.ServerInfo is not null)
            {
                // Add throws on a duplicate key, so this relies on each pipe name appearing once
                // in the lookup.
                removals.Add(pipeInfo.PipeName, pipeInfo.ServerInfo);
            }
        }

        PipeTrace.Log.CacheControlRemoveAllStop();
        return removals;
    }
}
