/*
 * Client-side pool of exclusive pipe streams that hands out ready-made clients. The constructor
 * builds a client-polarity ConnectedPipePool and gives it EvictLastAction as its callback.
 * TryConnect builds a new connector on each call from the shared key storage, process info and
 * public read/write channel. TryEnter reuses a pipe already held by the pool. Both GetClient
 * overloads pass this pool into the client they create, so those clients get their pipes from
 * here.
 */
namespace BrareVan.Communication.Pipes.Client;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Dynamic;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.Factory;
using BrareVan.Communication.PipeTypes.Trust;

public sealed class ClientStreamPool : IClientStreamPool
{
    private readonly ConnectedPipePool _pipePool;
    private readonly ILogger<ClientStreamPool> _logger;
    private readonly IKeyStorage _keyStorage;
    private readonly IProcessInfo _processInfo;
    private readonly IPublicReadWrite _publicReadWrite;
    private readonly IPrivateReadWrite _privateReadWrite;
    private readonly PipeTimeouts _timeouts;
    private readonly ILoggerFactory _loggerFactory;

    public ClientStreamPool(
        IKeyStorage keyStorage,
        IProcessInfo processInfo,
        IPublicReadWrite publicReadWrite,
        IPrivateReadWrite privateReadWrite,
        ILoggerFactory loggerFactory,
        PipeTimeouts timeouts)
    {
        _keyStorage = keyStorage;
        _processInfo = processInfo;
        _publicReadWrite = publicReadWrite;
        _privateReadWrite = privateReadWrite;
        _loggerFactory = loggerFactory;
        _timeouts = timeouts;
        _logger = loggerFactory.CreateLogger<ClientStreamPool>();
        // The pool is built last because EvictLastAction uses _privateReadWrite and _timeouts,
        // which must already be set when the pool calls it.
        _pipePool = new(PipePolarity.Client, loggerFactory.CreateLogger<ConnectedPipePool>(), EvictLastAction);
    }

    /// <summary>
    /// Callback given to the pool: writes a Dispose request over the private channel within the
    /// configured timeouts, with CancellationToken.None so no caller can cancel that write.
    /// </summary>
    private async Task EvictLastAction(PipeStreamExclusive pipe)
    {
        await pipe.TryWriteDrain(_privateReadWrite, _timeouts, Common.IpcRequest.Dispose(), CancellationToken.None)
            .ConfigureAwait(false);
    }

    public async Task<Result<PipeStreamExclusive, ConnectErrorInfo>> TryConnect(PipePublicName namePublic, CancellationToken token)
    {
        // The connector is built on each call and not kept, so separate connection attempts share
        // no connector state.
        ICreateClientStream createStream = new LocalAnonymousCreateClientStream();
        IPipeConnect pipeConnect = new ClientPipeConnect(in _keyStorage, in _processInfo, in _publicReadWrite, in createStream);
        return await _pipePool.TryConnectOne(pipeConnect, namePublic, token).ConfigureAwait(false);
    }

    public PipeStreamExclusive? TryEnter(PipePublicName namePublic)
    {
        // Null means the pool had no pipe for this name to hand out; the caller can then fall back
        // to TryConnect.
        PipeStreamExclusive? pipe = _pipePool.TryEnter(namePublic);

        if (pipe is null)
        {
            _logger.LogDebug("pipe '{PipeName}': Could not enter exclusive pipe", namePublic.BaseName);
        }
        else
        {
            _logger.LogTrace("pipe '{PipeName}': exclusive pipe entered", namePublic.BaseName);
        }

        return pipe;
    }

    public T GetClient<T>(PipePublicName namePublic, CancellationToken token)
        where T : class
    {
        // ActLike exposes the RawClient as T, so T should be a type the proxy can implement; the
        // token is kept for the whole life of the returned client.
        return new RawClient<T>(this, namePublic, _loggerFactory.CreateLogger<RawClient<T>>(), token)
            .ActLike<T>();
    }

    public NamedPipeClient GetClient(PipePublicName namePublic)
    {
        return new NamedPipeClient(namePublic, this, _privateReadWrite, _loggerFactory.CreateLogger<NamedPipeClient>(), _timeouts);
    }

    public IEnumerable<PipeStreamConnected> GetConnectedPipes(PipePublicName namePublic)
    {
        return _pipePool.GetConnected(namePublic);
    }
}
