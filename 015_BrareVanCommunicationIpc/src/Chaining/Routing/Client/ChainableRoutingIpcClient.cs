using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Chaining.Interfaces;
using BrareVan.Communication.Ipc.Chaining.Routing.Utils;
using BrareVan.Communication.Ipc.Core.Data;
using BrareVan.Communication.Ipc.Routing.Client;
using BrareVan.Communication.Ipc.Routing.Common;
using BrareVan.Communication.Ipc.Utilities;

namespace BrareVan.Communication.Ipc.Chaining.Routing.Client;

/// <summary>
/// Like <see cref="MelranexGrpcClientRouter"/>, over a chained transport: <see cref="Get{T}"/> gives an object of
/// interface T whose calls go to the transport as "&lt;Interface&gt;.&lt;Method&gt;" requests.
/// </summary>
public class ChainableRoutingIpcClient : IRoutingClient
{
    private readonly ITerminal _transport;

    public ChainableRoutingIpcClient(ITerminal transport, string channel)
    {
        _transport = transport;
        CurrentChannel = channel;
    }

    public string CurrentChannel { get; }

    public T Get<T>() where T : class => Impromptu.ActLike<T>(new ClientInterface<T>(this));

    public object? Invoke(Type service, MethodInfo method, object?[] args)
    {
        var message = new GrpcRequestMessage { Arguments = args.Select(arg => arg == null ? null! : JsonConvert.SerializeObject(arg)).ToArray() };
        var request = new IpcRequest
        {
            Method = $"{service.Name}.{method.Name}",
            Payload = DataSerializer.Utf8StringToBytes(JsonConvert.SerializeObject(message)),
        };
        return ReturnMapper.Map(_transport.ExecuteRequestAsync(request), request,
            ChainableTaskMapper.MapTaskMethod.Value!, ChainableTaskMapper.MapTaskOfTMethod.Value!, method.ReturnType);
    }
}
