using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Google.Protobuf;
using Melranex.Communication.Grpc.Routing;
using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.Ipc.Internal;
using BrareVan.Communication.Ipc.Routing.Common;

namespace BrareVan.Communication.Ipc.Routing.Server;

/// <summary>
/// Serves routed calls on a pipe: each <see cref="IGrpcServiceBuilder"/> answers for the interfaces it marks with
/// <see cref="IGrpcService{T}"/>, and the server info (ping, capabilities, key exchange) answers for itself.
/// </summary>
public class MelranexGrpcServerRouter : IDisposable
{
    private readonly RoutingIpcServer _server;

    public MelranexGrpcServerRouter(string channel, string capabilities, MelranexGrpcServerType serverType, IEnumerable<IGrpcServiceBuilder> services)
    {
        ServerType = serverType;
        Add(new MelranexGrpcServerInfo(this, channel) { Capabilities = capabilities });
        foreach (var service in services)
        {
            Add(service);
        }

        _server = new RoutingIpcServer(channel) { OnExecuteRequest = ExecuteRequest };
    }

    public MelranexGrpcServerType ServerType { get; }

    /// <summary>The served interfaces by name.</summary>
    public Dictionary<string, CachedImplementor> Implementors { get; } = new();

    /// <summary>A new session for the client's public key; null when the key is refused.</summary>
    public RpcSession? ExchangeKeys(byte[] clientPublicKey)
    {
        try
        {
            return _server.CreateNewSession(clientPublicKey);
        }
        catch (CryptographicException)
        {
            return null;
        }
    }

    public bool IsSessionValid(byte[] sessionToken) => sessionToken.Length == 16 && _server.IsSessionValid(sessionToken);

    public void Dispose() => _server.Dispose();

    private void Add(IGrpcServiceBuilder service)
    {
        var implementor = new CachedImplementor(service);
        foreach (var contract in service.GetType().GetInterfaces()
                     .Where(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IGrpcService<>)))
        {
            Implementors[contract.GetGenericArguments()[0].Name] = implementor;
        }
    }

    private async Task<RoutableIpcResponse> ExecuteRequest(RoutableIpcRequest request)
    {
        var split = request.Route.LastIndexOf('.');
        if (split < 0 || !Implementors.TryGetValue(request.Route[..split], out var implementor))
        {
            return Failure(ErrorCode.NotSupported, $"No service serves '{request.Route}'.");
        }

        try
        {
            var message = JsonConvert.DeserializeObject<GrpcRequestMessage>(request.Payload.ToStringUtf8()) ?? new GrpcRequestMessage();
            var result = implementor.Invoke(message, request.Route[(split + 1)..]);
            if (result is Task task)
            {
                await task;
                var resultProperty = task.GetType().GetProperty(nameof(Task<object>.Result));
                result = resultProperty == null || resultProperty.PropertyType.Name == "VoidTaskResult" ? null : resultProperty.GetValue(task);
            }

            return new RoutableIpcResponse { Code = (int)ErrorCode.Ok, Payload = ByteString.CopyFromUtf8(JsonConvert.SerializeObject(result)) };
        }
        catch (Exception exception)
        {
            var cause = exception is TargetInvocationException { InnerException: { } inner } ? inner : exception;
            return Failure(cause is MelranexClientGrpcException clientException ? clientException.Code : ErrorCode.ServerError, cause.Message);
        }
    }

    private static RoutableIpcResponse Failure(ErrorCode code, string message) =>
        new() { Code = (int)code, Payload = ByteString.CopyFromUtf8(message) };
}
