using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Core.Data;

namespace BrareVan.Communication.Ipc.Chaining.Interfaces;

/// <summary>Something that answers an <see cref="IpcRequest"/>: a transport client, an interceptor or the serving end.</summary>
public interface ITerminal
{
    IpcResponse ExecuteRequest(IpcRequest request);

    Task<IpcResponse> ExecuteRequestAsync(IpcRequest request);
}

/// <summary>The last link of a server chain: it serves the request.</summary>
public interface IServer : ITerminal
{
}

/// <summary>A server-side link that passes requests on to the next one.</summary>
public interface IServerInterceptor : ITerminal
{
    IServerInterceptor Chain(IServerInterceptor interceptor);

    void Terminate(IServer terminal);
}

/// <summary>The client end of a transport.</summary>
public interface ITransportClient : ITerminal
{
}

/// <summary>The server end of a transport: it hands each request to the chain behind it.</summary>
public interface ITransportServer
{
    IServerInterceptor Chain(IServerInterceptor interceptor);

    void Terminate(IServer terminal);
}
