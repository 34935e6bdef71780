using BrareVan.Communication.Pipes.Cancellation;

namespace BrareVan.Communication.Pipes.Server;

public interface IServerStreamPool
{
    Task Start(PipePublicName namePublic, UseExclusive use, CancellationToken token);

    NamedPipeServer GetPipeServer(PipePublicName namePublic, TimeSpan serveTimeout, PipeTimeouts timeouts, IServeCancellation cancellation,
        IEnumerable<IServeRequest<Common.IpcRequest, Common.IpcResponse>> servers);

    IEnumerable<PipeStreamConnected> GetConnectedPipes(PipePublicName namePublic);
}
