/*
 * Answers pipe requests whose message type is "info" by asking each registered provider for its
 * information and returning the results, wrapped in a ServerInfoData and serialized to JSON, as an
 * OK response. The work is synchronous, so the returned task is already complete.
 */
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.Pipes.Trace;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;

namespace BrareVan.Communication.Pipes.Info;

public sealed class ServeServerInformation(IEnumerable<IProvideServerInfo> infoProviders)
    : IServeRequest<IpcRequest, IpcResponse>
{
    /// <summary>
    /// The providers are copied into an array once at construction, so each request does not
    /// re-enumerate the injected sequence.
    /// </summary>
    private readonly IProvideServerInfo[] infoProviders = [.. infoProviders];

    public bool IsFit(IpcRequest request)
    {
        return request.MessageType == "info";
    }

    public Task<IpcResponse> Serve(IpcRequest request, TimeSpan timeout, CancellationToken token)
    {
        PipeTrace.Log.CacheInfoServeStart(request.GetTypeHash(), request.Id);
        var response = IpcResponse.Ok(
            JsonSerializer.Serialize(new ServerInfoData(
                infoProviders.SelectAs(i => i.GetInformation()))));
        PipeTrace.Log.CacheInfoServeStop(request.Id);
        return Task.FromResult(response);
    }
}
