using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Google.Protobuf;
using Melranex.Communication.Grpc.Routing;
using Melranex.Communication.Ipc.Annotations;
using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.Ipc.Core.Data;
using BrareVan.Communication.Ipc.Routing.Common;
using BrareVan.Communication.Ipc.Routing.Utils;

namespace BrareVan.Communication.Ipc.Routing.Client;

/// <summary>
/// Client of a <see cref="Server.MelranexGrpcServerRouter"/>: <see cref="Get{T}"/> gives an object of interface T whose
/// calls travel as "&lt;Interface&gt;.&lt;Method&gt;" with JSON arguments and come back as the method's result (or a
/// <see cref="MelranexClientGrpcException"/>).
/// </summary>
public class MelranexGrpcClientRouter : IpcClientBase, IRoutingClient
{
    private const int PipeConnectionTimeout = 5000;

    private readonly RoutingIpcService.RoutingIpcServiceClient _client;

    public MelranexGrpcClientRouter(string channel)
    {
        _client = new RoutingIpcService.RoutingIpcServiceClient(CreatePipeClient(channel, PipeConnectionTimeout));
    }

    public T Get<T>() where T : class => Impromptu.ActLike<T>(new ClientInterface<T>(this));

    public object? Invoke(Type service, MethodInfo method, object?[] args)
    {
        var message = new GrpcRequestMessage { Arguments = args.Select(arg => arg == null ? null! : JsonConvert.SerializeObject(arg)).ToArray() };
        var request = new RoutableIpcRequest
        {
            Route = $"{service.Name}.{method.Name}",
            Payload = ByteString.CopyFromUtf8(JsonConvert.SerializeObject(message)),
        };
        return ReturnMapper.Map(_client.ExecuteRequestAsync(request).ResponseAsync, request,
            TaskMapper.MapTaskMethod.Value, TaskMapper.MapTaskOfTMethod.Value, method.ReturnType);
    }

    protected override async Task<KeyExchangeResult> OnExchangeSessionKeysAsync(byte[] publicKeyBytes)
    {
        var response = await Get<IMelranexGrpcServerInfo>().ExchangeKeysAsync(publicKeyBytes);
        return response.ErrorCode != (int)ErrorCode.Ok
            ? MakeKeyExchangeResultFailure((ErrorCode)response.ErrorCode)
            : MakeKeyExchangeResultSuccess(response.ServerPublicKey, response.SessionToken);
    }
}
