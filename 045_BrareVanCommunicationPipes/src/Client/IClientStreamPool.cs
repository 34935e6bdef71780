namespace BrareVan.Communication.Pipes.Client;

public interface IClientStreamPool
{
    Task<Result<PipeStreamExclusive, ConnectErrorInfo>> TryConnect(PipePublicName namePublic, CancellationToken token);

    PipeStreamExclusive? TryEnter(PipePublicName namePublic);

    T GetClient<T>(PipePublicName namePublic, CancellationToken token) where T : class;

    NamedPipeClient GetClient(PipePublicName namePublic);

    IEnumerable<PipeStreamConnected> GetConnectedPipes(PipePublicName namePublic);
}
