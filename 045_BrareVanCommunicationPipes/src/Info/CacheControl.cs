using System.Text.Json;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.Info;

/// <summary>
/// Tells a server what to do with its cached info about the named pipe.
/// </summary>
internal record CacheControl(string PipeName, CacheOperation Operation);

/// <summary>
/// Serves cache-control requests by dropping the sender's entry from the local server info cache;
/// answers with the removed info.
/// </summary>
internal sealed class CacheControlTarget(IServerInfoDataCache cache) : IServeRequest<IpcRequest, IpcResponse>
{
    public bool IsFit(IpcRequest request) => request.MessageType == "cache_control";

    public Task<IpcResponse> Serve(IpcRequest request, TimeSpan timeout, CancellationToken ct)
    {
        PipeTrace.Log.CacheControlServeStart(request.GetTypeHash(), request.Id);
        var control = JsonSerializer.Deserialize<CacheControl>(request.Body);
        ServerInfoData? removed = control?.Operation == CacheOperation.Remove ? cache.Remove(new PipePublicName(control.PipeName)) : null;
        PipeTrace.Log.CacheControlServeStop(request.Id);
        return Task.FromResult(IpcResponse.Ok(JsonSerializer.Serialize(removed)));
    }
}
