/*
 * Runs a named-pipe server. ExecuteAsync hands the pool a callback that, for each exclusive pipe
 * use, reads one IpcRequest, dispatches it to a fitting request server and writes back one
 * IpcResponse. Reading is bounded by the read timeout, while serving and writing use a per-request
 * token obtained from the cancellation registry. Read and write failures go to
 * HandleReadWriteError instead of being thrown, and serve failures become server-error responses.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Trace;
using BrareVan.Communication.Pipes.Common;
using System.Reflection;

namespace BrareVan.Communication.Pipes.Server;

/// <summary>
/// Server that hosts a named pipe.
/// </summary>
public sealed class NamedPipeServer
{
    private readonly PipePublicName _namePublic;
    private readonly ILogger<NamedPipeServer> _logger;
    private readonly IServerStreamPool _pool;
    private readonly IPrivateReadWrite _privateReadWrite;
    private readonly IServeCancellation _cancellation;
    /// <summary>
    /// Passed to each request server's Serve call as its time limit.
    /// </summary>
    private readonly TimeSpan _serveTimeout;
    private readonly PipeTimeouts _timeouts;
    /// <summary>
    /// Snapshot of the servers given to the constructor, kept in their given order; a request is
    /// served by one whose IsFit accepts it.
    /// </summary>
    private readonly IServeRequest<IpcRequest, IpcResponse>[] _servers;

    /// <summary>
    /// Initializes a new instance of the <see cref="NamedPipeServer"/> class.
    /// </summary>
    /// <param name="namePublic">Name of the pipe.</param>
    /// <param name="pool">Pool of pipe streams.</param>
    /// <param name="hosted">Hosted background task.</param>
    /// <param name="privateReadWrite">Process specific logic for <see cref="IpcRequest"/> read process and <see cref="IpcResponse"/> write process.</param>
    /// <param name="servers">Request servers.</param>
    /// <param name="cancellations">Server cancellations</param>
    /// <param name="serveTimeout">Timeout for serve.</param>
    /// <param name="timeouts">Timeouts.</param>
    /// <param name="logger">Logger.</param>
    public NamedPipeServer(
        PipePublicName namePublic,
        IServerStreamPool pool,
        Task hosted,
        IPrivateReadWrite privateReadWrite,
        IEnumerable<IServeRequest<IpcRequest, IpcResponse>> servers,
        IServeCancellation cancellations,
        TimeSpan serveTimeout,
        PipeTimeouts timeouts,
        ILogger<NamedPipeServer> logger)
    {
        _namePublic = namePublic;

        _logger = logger;
        _pool = pool;
        _privateReadWrite = privateReadWrite;
        this._cancellation = cancellations;
        this._serveTimeout = serveTimeout;
        _timeouts = timeouts;
        _servers = servers.ToArray();

        this.Hosted = hosted;
    }

    /// <summary>
    /// Name of the pipe.
    /// </summary>
    public PipePublicName Name => _namePublic;

    /// <summary>
    /// The background task supplied at construction, exposed to internal callers; this class itself
    /// does not await it.
    /// </summary>
    internal Task Hosted { get; }

    internal ILogger<NamedPipeServer> Logger => _logger;

    /// <summary>
    /// This method starts server execution. Server handles each connection asyncronously - which means that server can accept as many connections as there are threads available.
    /// </summary>
    /// <param name="stoppingToken"></param>
    public async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // ReadWrite is the callback the pool is given, and stoppingToken is passed through to it.
        await _pool.Start(_namePublic, new UseExclusive(ReadWrite), stoppingToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Handles one request/response exchange on a pipe held exclusively. The trace start and stop
    /// events are paired on every return path. LastState records TryRead and then Serve, which
    /// GetLastOperations later counts per state.
    /// </summary>
    private async Task ReadWrite(PipeStreamExclusive pipe, CancellationToken stoppingToken)
    {
        PipeTrace.Log.ServerReadRequestWriteResponseStart(pipe.PipeConnected.Stream.Id);
        pipe.PipeConnected.LastState = PipeStateInfo.FromState(PipeState.TryRead);

        // Links stoppingToken with the read timeout and is disposed when the method returns; it
        // limits the read only, not serving or writing.
        using var cancelRead = stoppingToken.WithTimeout(_timeouts.TimeoutRead);

        var read = await pipe.TryRead<IpcRequest>(_privateReadWrite, cancelRead.Token).ConfigureAwait(false);
        // A failed read is reported through HandleReadWriteError and mapped to null, which ends
        // this exchange without sending a response.
        var message = read.GetValueOr(ex =>
        {
            HandleReadWriteError(ex);
            return null;
        });
        if (message == null)
        {
            PipeTrace.Log.ServerReadRequestWriteResponseStop(pipe.PipeConnected.Stream.Id);
            return;
        }

        // A dispose message gets no reply; the connection is marked broken with
        // PipeDisposedOnClientException.
        if (message.MessageType == "dispose")
        {
            pipe.PipeConnected.SetBrokenWriteRead(new PipeDisposedOnClientException("Pipe disposed from the client side."));
            PipeTrace.Log.ServerReadRequestWriteResponseStop(pipe.PipeConnected.Stream.Id);
            return;
        }

        pipe.PipeConnected.LastState = PipeStateInfo.FromRequest(PipeState.Serve, message);

        var serveCancel = stoppingToken;
        // Cancel requests are not registered, so they run under stoppingToken alone. Other
        // requests get a token from the cancellation registry, plus a handle whose disposal in
        // finally removes the registration even if serving or writing throws.
        var tokenSourceRemoval = message.MessageType == "cancel" ? null : _cancellation.Add(message, stoppingToken, out serveCancel);
        try
        {
            var response = await Serve(message, serveCancel).ConfigureAwait(false);

            // The same per-request token bounds the write, so cancelling a request can also abort
            // its response.
            var written = await pipe.TryWriteDrain(_privateReadWrite, _timeouts, response, serveCancel).ConfigureAwait(false);
            PipeTrace.Log.ServerReadRequestWriteResponseStop(pipe.PipeConnected.Stream.Id);

            written.GetValueOr(HandleReadWriteError);
        }
        finally
        {
            tokenSourceRemoval?.Dispose();
        }
    }

    /// <summary>
    /// Returns Unit so it fits GetValueOr's function shape. A read error on a pipe that is not
    /// broken is dropped without logging; every other error is logged at the level the exception
    /// carries.
    /// </summary>
    private Unit HandleReadWriteError(PipeOperationException ex)
    {
        if (ex is PipeReadException && !ex.IsPipeBroken)
        {
            return Unit.Default;
        }

        _logger.Log(ex.LogLevel, "Pipe operation failed (IsCancelled: {IsCancelled}, IsPipeBroken: {IsPipeBroken} Exception: {ExceptionMessage}).", ex.IsCancelled, ex.IsPipeBroken, ex.Message);
        return Unit.Default;
    }

    private async Task<IpcResponse> Serve(IpcRequest request, CancellationToken ct)
    {
        try
        {
            PipeTrace.Log.ServerServeStart(request.GetTypeHash(), request.Id);
            _logger.LogTrace("pipe '{PipeName}': '{MessageType}' Serve entering with headers: {@Headers}; body: {Body}; args: ({@Args});", _namePublic.BaseName, request.MessageType, request.Headers, request.Body, request.Arguments);

            // When no server fits, this NotImplementedException is caught below and returned as a
            // server-error response that lists the configured server types.
            var serve = _servers.Find(t => t.IsFit(request)) ??
                throw new NotImplementedException($"'{request.MessageType}' is not fit for any supported request servers: {_servers.SelectAs(s => s.GetType()).GetReadableNames(", ")}. Make sure required '{nameof(IServeRequest<IpcRequest, IpcResponse>)}' is included when constructing '{nameof(NamedPipeServer)}'");
            var response = await serve.Serve(request, _serveTimeout, ct).ConfigureAwait(false);
            _logger.LogTrace("pipe '{PipeName}': '{MessageType}' Serve exiting with headers: {@Headers}", _namePublic.BaseName, request.MessageType, request.Headers);
            // A zero hash marks success in the stop event; the failure paths report the
            // exception's hash instead.
            PipeTrace.Log.ServerServeStop(0, request.Id);
            return response;
        }
        catch (TargetInvocationException e)
        {
            // Errors wrapped by reflection send the inner exception to the client when there is
            // one, so the response carries the target's own error.
            _logger.LogError(e, "pipe '{PipeBaseName}': Failed Serving request on Type: {MessageType}; headers: {@Headers}; error: {ErrorMessage}.", _namePublic, request.MessageType, request.Headers, e.Message);
            PipeTrace.Log.ServerServeStop(e.GetTypeHash(), request.Id);
            return IpcResponse.ServerError(e.InnerException ?? e);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "pipe '{PipeBaseName}': Failed serving request. Type: {MessageType}; headers: {@Headers}; error: {ErrorMessage}.", _namePublic, request.MessageType, request.Headers, ex.Message);
            PipeTrace.Log.ServerServeStop(ex.GetTypeHash(), request.Id);
            return IpcResponse.ServerError(ex);
        }
    }
}
