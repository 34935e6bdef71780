// Stand-in for GrpcDotNetNamedPipes.NamedPipeServer (gRPC server on a Windows named pipe; package not
// served): a Grpc.Core server bound to a local Unix socket named after the pipe. Only unary methods are
// bound, the only kind the callers' services have.
using System;
using System.IO;
using Grpc.Core;

namespace GrpcDotNetNamedPipes;

public class NamedPipeServer : IDisposable
{
    private readonly string _pipeName;
    private readonly Binder _binder = new();
    private Server? _server;

    public NamedPipeServer(string pipeName)
    {
        _pipeName = pipeName;
    }

    public ServiceBinderBase ServiceBinder => _binder;

    public void Start()
    {
        File.Delete(NamedPipeChannel.SocketPath(_pipeName) + ":0");
        _server = new Server
        {
            Services = { _binder.Builder.Build() },
            Ports = { new ServerPort("unix:" + NamedPipeChannel.SocketPath(_pipeName), 0, ServerCredentials.Insecure) },
        };
        _server.Start();
    }

    public void Kill()
    {
        _server?.KillAsync().Wait();
        _server = null;
    }

    public void Dispose() => Kill();

    private class Binder : ServiceBinderBase
    {
        public readonly ServerServiceDefinition.Builder Builder = ServerServiceDefinition.CreateBuilder();

        public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, UnaryServerMethod<TRequest, TResponse>? handler)
        {
            Builder.AddMethod(method, handler!);
        }
    }
}
