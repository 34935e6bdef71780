/*
 * Helpers layered on IClientStreamPool. FetchServerInfo sends a server-information request through
 * a NamedPipeClient and parses the reply as JSON ServerInfoData. Any error becomes a PipeError
 * that carries the request id, pipe name and expected type. Trace start and stop events bracket
 * the call. TryEnterOrConnect chooses between reusing a pooled pipe and opening a new one.
 */
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.Client;

using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.Common;

public static class ClientStreamPoolExtensions
{
    public static async Task<Result<ServerInfoData, PipeError>> FetchServerInfo(
        this IClientStreamPool pool,
        PipePublicName namePublic,
        CancellationToken token)
    {
        var request = IpcRequest.ServerInformationRequest();
        PipeTrace.Log.CacheInfoFetchStart(request.Id, namePublic.BaseName);
        var type = TypeInformation.FromType(typeof(ServerInfoData));
        var resultResponse = await pool
            .GetClient(namePublic)
            .WriteRequestReadResponse(request, type, token)
            .ConfigureAwait(false);

        var result = resultResponse.SelectValue(response =>
        {
            // A JSON body of null makes Deserialize return null; that case becomes an empty
            // ServerInfoData and not an error.
            var conv = response.AsResult<ServerInfoData>(v => JsonSerializer.Deserialize<ServerInfoData>(v) ?? new([]));
            return conv.SelectError(ex => new PipeError(request.Id, namePublic, type).Add(ex));
        });

        // The stop event is logged for both success and error results, but not when an exception
        // escapes the await above.
        PipeTrace.Log.CacheInfoFetchStop(request.Id);
        return result;
    }

    public static async Task<Result<PipeStreamExclusive, ConnectErrorInfo>> TryEnterOrConnect(
        this IClientStreamPool pool,
        PipePublicName name,
        bool connectNew,
        CancellationToken ct)
    {
        // With connectNew set, the pool is skipped even if a free pipe exists.
        if (connectNew)
        {
            return await pool.TryConnect(name, ct).ConfigureAwait(false);
        }
        else
        {
            var pipe = pool.TryEnter(name);
            // Falls back to connecting only when TryEnter returned null.
            return pipe ?? await pool.TryConnect(name, ct).ConfigureAwait(false);
        }
    }
}
