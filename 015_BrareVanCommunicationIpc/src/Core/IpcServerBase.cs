using System;
using System.Collections.Generic;
using Grpc.Core;
using GrpcDotNetNamedPipes;
using Melranex.Communication.Ipc.Grpc;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.Ipc.Core;

/// <summary>
/// Server side of an encrypted IPC service: serves the bound gRPC service on a pipe name, keeps the sessions it
/// handed out, and opens requests / seals replies with them.
/// </summary>
public abstract class IpcServerBase : IDisposable
{
    private readonly string _channel;
    private NamedPipeServer? _server;

    protected IpcServerBase(string channel)
    {
        _channel = channel;
    }

    protected Dictionary<Guid, RpcSession> Sessions { get; } = new();

    /// <summary>Worker threads asked for by the server; the Unix-socket transport serves on gRPC's own pool.</summary>
    protected int ThreadPoolSize { get; set; }

    protected abstract void BindService(ServiceBinderBase serviceBinder);

    /// <summary>
    /// Whether a connecting process may talk to this server. The Windows pipe transport asks it per connection;
    /// the Unix-socket stand-in does not know the client's process and does not ask.
    /// </summary>
    protected abstract bool VerifyNewClientConnection(int pid, string? clientProcess);

    protected void StartServer()
    {
        _server = new NamedPipeServer(_channel);
        BindService(_server.ServiceBinder);
        _server.Start();
    }

    public void StopServer()
    {
        _server?.Kill();
        _server = null;
    }

    public void Dispose() => StopServer();

    /// <summary>Opens a request with the session; throws when it was not sealed with it.</summary>
    protected static T DecodeRequest<T>(EncryptedRequest request, RpcSession session) where T : JsonMessage =>
        JsonMessage.FromJsonBytes<T>(session.Decrypt(request.Nonce, request.Data));

    protected static EncryptedResponse EncodeResponse<T>(T message, RpcSession session) where T : JsonMessage =>
        session.EncryptResponse(message.ToJsonBytes(), RpcResult.Success());

    protected static EncryptedResponse MakeEncryptedFailure(ErrorCode errorCode) =>
        new() { Success = false, ErrorCode = (int)errorCode };

    protected static EncryptedResponse MakeEncryptedFailure(RpcResult result) => MakeEncryptedFailure(result.ErrorCode);

    protected static EmptyResponse MakeEmptyFailure(ErrorCode errorCode) =>
        new() { Success = false, ErrorCode = (int)errorCode };

    protected static EmptyResponse MakeEmptyFromRpcResult(RpcResult result) =>
        new() { Success = result.IsSuccess, ErrorCode = (int)result.ErrorCode };
}
