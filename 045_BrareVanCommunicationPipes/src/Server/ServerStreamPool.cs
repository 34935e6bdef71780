/*
 * Hosts the server side of named pipes for a public name. Start launches seven parallel accept
 * loops, and each connected stream is handed to its own loop that keeps running the caller's
 * UseExclusive delegate until cancellation, a broken pipe or expiry ends it. A per-name completion
 * source in _hosted lets a NamedPipeServer from GetPipeServer wait until Start has launched those
 * loops, whichever is called first. Connected streams live in one shared ConnectedPipePool, which
 * GetConnectedPipes exposes.
 */
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Security.Principal;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.Factory;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;
using BrareVan.Communication.PipeTypes.Trust;

namespace BrareVan.Communication.Pipes.Server;

public class ServerStreamPool : IServerStreamPool
{
    private IPublicReadWrite _publicReadWrite;
    private IPrivateReadWrite _privateReadWrite;
    private readonly ILoggerFactory _loggerFactory;
    private readonly ConnectedPipePool _pipePool;
    private readonly ILogger<ServerStreamPool> _logger;
    private readonly Random _random;
    private readonly IPipeAllow _pipeAllow;
    private readonly IKeyStorage _keyStorage;
    private readonly IProcessInfo _processInfo;

    /// <summary>
    /// Provides possibility to wait until <see cref="NamedPipeServer" /> started serving to avoid have a race
    /// between it's creation and pipe pool getting pipe streams.
    /// </summary>
    private readonly ConcurrentDictionary<PipePublicName, TaskCompletionSource> _hosted;

    public ServerStreamPool(
        IPipeAllow pipeAllow,
        IKeyStorage keyStorage,
        IProcessInfo processInfo,
        IPublicReadWrite publicReadWrite,
        IPrivateReadWrite privateReadWrite,
        ILoggerFactory loggerFactory
    )
    {
        _publicReadWrite = publicReadWrite;
        _privateReadWrite = privateReadWrite;
        _loggerFactory = loggerFactory;
        // Server-polarity pool with a callback that does nothing. The accept loops use it both to
        // take pooled streams and to run connect attempts.
        _pipePool = new ConnectedPipePool(
            PipePolarity.Server,
            _loggerFactory.CreateLogger<ConnectedPipePool>(),
            (_) => Task.CompletedTask
        );
        _logger = _loggerFactory.CreateLogger<ServerStreamPool>();
        _random = new Random();
        _pipeAllow = pipeAllow;
        _keyStorage = keyStorage;
        _processInfo = processInfo;

        _hosted = new ConcurrentDictionary<PipePublicName, TaskCompletionSource>();
    }

    /// <summary>
    /// GetOrAdd makes Start and GetPipeServer share one completion source per name in either order.
    /// RunContinuationsAsynchronously keeps awaiting code from running inline on the thread that
    /// completes it.
    /// </summary>
    private TaskCompletionSource HostedSource(PipePublicName namePublic)
    {
        // Thread safe add if not existing.
        return _hosted.GetOrAdd(
            namePublic,
            static (_) => new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously)
        );
    }

    public async Task Start(PipePublicName namePublic, UseExclusive use, CancellationToken token)
    {
        using var tokenReg = token.Register(PipeTrace.Log.ServerStreamPoolStop);
        // If the token is cancelled before the loops are launched, a waiting server sees a
        // cancelled task. Once TrySetResult has succeeded, a later cancellation no longer changes
        // it.
        var hosted = HostedSource(namePublic);
        // Always releases Registration of last one waiting.
        using var onCancelled = token.Register(() => hosted.TrySetCanceled());

        PipeTrace.Log.ServerStreamPoolStart(namePublic.BaseName);

        _logger.LogInformation(
            "Local info: {LocalProcessInfo}; trusted environment: {TrustedCertHashes}",
            _processInfo.GetLogInfo(Environment.ProcessId),
            _processInfo.GetTrustInfo()
        );
        // Access rules for created streams are looked up only on Windows; other platforms pass an
        // empty list.
        var allowed = OperatingSystem.IsWindows() ? _pipeAllow.GetAllowedReadWrite() : [];
        var myRandomNameServer = new SodiumGetRandomName();
        var createServer = new AccessControlledCreateServerStream(allowed);
        IPipeConnect server = new ServerPipeConnect(
            _keyStorage,
            _processInfo,
            _publicReadWrite,
            myRandomNameServer,
            createServer
        );

        // Try and serve Auth in loop until token gets cancelled.
        var run = new Task[7];
        // Seven accept loops run at once, each with its own timeout. The timeout is
        // ServerConnectAllTimeout plus a random 0 up to, but not including, the variation in
        // milliseconds. For example, a 1000 ms variation adds 0 to 999 ms, and a zero variation
        // adds nothing.
        for (var i = 0; i < 7; i++)
        {
            // Probable solution to all PipeStream.WaitForConnection(..) timeouts in clients.
            var timeout =
                PipeStreamConfig.ServerConnectAllTimeout
                + TimeSpan.FromMilliseconds(
                    _random.Next((int)PipeStreamConfig.ServerConnectAllTimeoutVariation.TotalMilliseconds)
                );

            run[i] = RunSingleTryConnect(namePublic, server, use, timeout, token);
        }

        // Signalled as soon as the loops are started, not when a client connects, so an awaiting
        // NamedPipeServer can proceed before the first connection.
        hosted.TrySetResult();

        // Under normal operation this completes only after every loop has observed the stop token.
        await Task.WhenAll(run).ConfigureAwait(false);
    }

    private async Task RunSingleTryConnect(
        PipePublicName namePublic,
        IPipeConnect connect,
        UseExclusive use,
        TimeSpan timeout,
        CancellationToken stopToken
    )
    {
        PipeTrace.Log.ServerStreamPoolRunSingleStart(timeout.Ticks);
        // Each pass tries to take a stream from the pool and also awaits one connect attempt. That
        // attempt uses a fresh token built from stopToken and this loop's timeout, disposed at the
        // end of the pass.
        while (!stopToken.IsCancellationRequested)
        {
            using var cancelTimedOrStop = stopToken.WithTimeout(timeout);

            // Only connects streams that are in pool and accepts connections. Also Releases broken connection streams.
            var pipes = default(PipeStreamExclusive[]);

            // Only get 2nd pipe stream in fly: unlike in client this streams of server are not at start, only after a client attempted to connect.

            var pipeClientEntered = _pipePool.TryEnter(namePublic);
            if (pipeClientEntered != null)
            {
                // To not complicate code very much, client might return different amounts if we want.
                pipes = new PipeStreamExclusive[] { pipeClientEntered };
            }

            var connectResult = await _pipePool.TryConnectAll(connect, namePublic, cancelTimedOrStop.Token).ConfigureAwait(false);

            // A failed connect is logged at a level derived from its error and yields null, so the
            // pass dispatches nothing and the loop tries again.
            pipes ??= connectResult.GetValueOr(err =>
            {
                _logger.Log(err.Error.ToLogLevel(), "pipe '{PipeName}', {LocalProcessInfo}; not connected from ({ForeignProcessInfo}): {ErrorMessage}. Exception thrown: {Exception}", namePublic.BaseName, _processInfo.GetLogInfo(Environment.ProcessId), err.ForeignProcessInfo, err.Message, err.Exception?.Message ?? "");
                return null;
            });

            // Each stream is served on its own task that is not awaited, so this loop returns
            // straight to accepting. The serve task handles its own errors and disposal.
            foreach (var pipe in pipes ?? Array.Empty<PipeStreamExclusive>())
            {
                PipeTrace.Log.ServerExclusiveUseDispatched(pipe.PipeConnected.Stream.Id);
                // Open ended direct fire and forget.
                _ = ExclusiveReadServeWriteLoop(pipe, use, stopToken);
            }
        }

        PipeTrace.Log.ServerStreamPoolRunSingleStop();
        _logger.LogInformation("Serve loop stopped");
    }

    internal async Task ExclusiveReadServeWriteLoop(
        PipeStreamExclusive pipe,
        UseExclusive use,
        CancellationToken stopToken
    )
    {
        var reason = ServeStopReason.None;
        try
        {
            using (pipe)
            {
                PipeTrace.Log.ServerExclusiveUseStart(pipe.PipeConnected.Stream.Id);
                // The delegate runs again and again on the same stream until GetStopReason reports
                // a reason. The using block disposes the stream on every exit, including an
                // exception.
                do
                {
                    await use(pipe, stopToken).ConfigureAwait(false);
                    reason = GetStopReason(pipe, stopToken);
                } while (reason == ServeStopReason.None);
                PipeTrace.Log.ServerExclusiveUseStop(pipe.PipeConnected.Stream.Id, reason);
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and traced but not rethrown, because the task running this
            // loop is never awaited.
            var threadEx = new PipeServeLoopException($"Serve loop failed serving, last state: {pipe.PipeConnected.LastState.ToShortDetailString()}.", ex);
            using var logScope = _logger.BeginScope(ExceptionExtensionsForPipes.ErrorReport);

            _logger.LogError(threadEx, "Serve loop failed serving {ForeignInfo}, last state: {State}",
            pipe.PipeConnected.ForeignInfo, pipe.PipeConnected.LastState.ToShortDetailString());

            PipeTrace.Log.PipeServeLoopError(pipe.PipeConnected.Stream.Id, ex.GetTypeHash());
        }
    }

    internal static ServeStopReason GetStopReason(
        PipeStreamExclusive pipe,
        CancellationToken stopToken
    )
    {
        PipeStreamConnected dto = pipe.PipeConnected;
        // Checks are ordered: cancellation wins over a broken pipe, which wins over expiry, so a
        // pipe that breaks during shutdown is reported as CancelToken.
        if (stopToken.IsCancellationRequested)
        {
            return ServeStopReason.CancelToken;
        }
        else if (dto.IsBroken)
        {
            return ServeStopReason.PipeBroken;
        }
        else if (dto.IsExpired)
        {
            return ServeStopReason.PipeTimedOut;
        }

        // Little as possible impact cycling.
        return ServeStopReason.None;
    }

    public NamedPipeServer GetPipeServer(
        PipePublicName namePublic,
        TimeSpan serveTimeout,
        PipeTimeouts timeouts,
        IServeCancellation cancellation,
        IEnumerable<IServeRequest<Common.IpcRequest, Common.IpcResponse>> servers
    )
    {
        // The server receives this name's hosted task, so it can be created before Start and wait
        // until the accept loops are launched.
        return new NamedPipeServer(
            namePublic,
            this,
            HostedSource(namePublic).Task,
            _privateReadWrite,
            servers,
            cancellation,
            serveTimeout,
            timeouts,
            _loggerFactory.CreateLogger<NamedPipeServer>()
        );
    }

    public IEnumerable<PipeStreamConnected> GetConnectedPipes(PipePublicName namePublic)
    {
        return _pipePool.GetConnected(namePublic);
    }
}
