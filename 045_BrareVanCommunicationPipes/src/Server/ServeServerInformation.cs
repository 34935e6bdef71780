/*
 * Answers "info" IPC requests by asking every registered provider for its type set and returning
 * the sets JSON-serialized as ServerInfoData in an Ok response. Providers are queried afresh on
 * each request, with no caching here.
 */
#nullable enable
namespace BrareVan.Communication.Pipes.Server;

using BrareVan.Communication.Pipes.Common;
using System.Text.Json;

public sealed class ServeServerInformation : IServeRequest<IpcRequest, IpcResponse>
{
    private readonly IProvideServerInfo[] infoProviders;
    public ServeServerInformation(IEnumerable<IProvideServerInfo> infoProviders)
    {
        // Snapshot the providers once so each request iterates a fixed array instead of
        // re-enumerating the injected sequence.
        this.infoProviders = infoProviders.ToArray();
    }
    public bool IsFit(IpcRequest request)
    {
        return request.MessageType == "info";
    }
    public Task<IpcResponse> Serve(IpcRequest request, CancellationToken token)
    {
        var fetchedInfos = infoProviders
            .SelectAs(i => i.GetInformation());
        string payload = JsonSerializer.Serialize(new ServerInfoData(fetchedInfos));
        // The work is synchronous, so an already completed task is returned.
        return Task.FromResult(IpcResponse.Ok(payload));
    }
}
