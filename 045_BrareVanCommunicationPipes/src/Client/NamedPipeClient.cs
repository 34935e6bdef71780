/*
 * Sends one IPC request over a pooled named-pipe connection, reads its reply, and gathers every
 * connect, write and read failure into one PipeError. WriteRequestReadResponse makes up to three
 * attempts. The read is bounded by the read timeout linked to the caller's token. If that read is
 * cancelled, RequestCancelOnce sends a cancel message over another pooled connection.
 */
using System.Runtime.ExceptionServices;

using Microsoft.Extensions.Logging;

using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Factory;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.Client;

public sealed class NamedPipeClient
{
    private readonly PipePublicName _namePublic;
    private readonly IClientStreamPool _pool;
    private readonly IPrivateReadWrite _privateReadWrite;
    private readonly ILogger<NamedPipeClient> _logger;
    private readonly PipeTimeouts _timeouts;

    public NamedPipeClient(
        PipePublicName namePublic,
        IClientStreamPool pool,
        IPrivateReadWrite privateReadWrite,
        ILogger<NamedPipeClient> logger,
        PipeTimeouts timeouts)
    {
        _namePublic = namePublic;
        _pool = pool;
        _privateReadWrite = privateReadWrite;
        _logger = logger;
        _timeouts = timeouts;
    }

    public async Task<Result<IpcResponse, PipeError>> WriteRequestReadResponse(
        IpcRequest request,
        TypeInformation type,
        CancellationToken ct)
    {
        var typeHash = request.GetTypeHash();
        PipeTrace.Log.ClientWriteRequestReadResponseStart(typeHash, request.Id);

        PipeError? error = null;
        List<ConnectErrorInfo> connectErrors = [];

        // Three attempts, retry 0 to 2: a write failure moves on to the next attempt, but a
        // finished read, good or bad, returns at once.
        for (int retry = 0; retry <= 2; retry++)
        {
            // Only the last attempt passes true for the pool's queue flag, and a connect failure
            // is stored in connectErrors and yields a null pipe.
            bool asyncQueue = retry == 2;
            using PipeStreamExclusive? pipe = (await _pool.TryEnterOrConnect(_namePublic, asyncQueue, ct).ConfigureAwait(false))
                .GetValueOr(err =>
                {
                    connectErrors.Add(err);
                    return null!;
                });

            // Earlier attempts that got no pipe go straight to the next try, so connect errors are
            // reported only on the last attempt or once a pipe is obtained.
            if (!asyncQueue && pipe is null) // still want to hear any problems;
                continue;

            // The PipeError is created on the first failure and reused, so later failures are
            // appended to the same instance.
            if (connectErrors.Count > 0)
                (error ??= new(request.Id, _namePublic, type))
                    .Add(new PipeConnectRefusedException(_namePublic, connectErrors.ToArray())
                        .WithForeignInfo(pipe?.PipeConnected.ForeignInfo)
                        .WithMelranexStackTrace());

            if (pipe is null)
                continue;

            // Write
            {
                pipe!.PipeConnected.LastState = PipeStateInfo.FromRequest(PipeState.TryWrite, request);
                Result<Unit, PipeOperationException> res = await pipe.TryWriteDrain(_privateReadWrite, _timeouts, request, ct)
                    .ConfigureAwait(false);
                PipeOperationException? writeError = res.GetValueAs(_ => null!, ex => ex);
                if (writeError is not null)
                {
                    (error ??= new(request.Id, _namePublic, type)).Add(writeError.WithForeignInfo(pipe.PipeConnected.ForeignInfo));
                    // A crypto failure returns the accumulated error at once, without further
                    // retries.
                    if (writeError.IsCryptoBroken)
                    {
                        PipeTrace.Log.ClientWriteRequestReadResponseStop(request.Id, typeHash);
                        return error;
                    }

                    continue; // Retry
                }
            }

            // Read
            using var cts = ct.WithTimeout(_timeouts.TimeoutRead);
            {
                // Cancellation by either the deadline or the caller sends a cancel message for
                // this request, and disposing the registration after the read stops it from firing
                // later.
                await using var cnl = cts.Token.Register(() => RequestCancelOnce(request)).ConfigureAwait(false);
                Result<IpcResponse, PipeOperationException> tryResult = await
                    pipe.TryRead<IpcResponse>(_privateReadWrite, cts.Token).ConfigureAwait(false);
                var res = tryResult.SelectError(err => (error ??= new(request.Id, _namePublic, type))
                    .Add(err.WithForeignInfo(pipe.PipeConnected.ForeignInfo)));

                PipeTrace.Log.ClientWriteRequestReadResponseStop(request.Id, typeHash);
                // A reply with neither a value nor error info counts as a protocol error, not a
                // success.
                if (tryResult.IsValueFit(r => !r.ErrorInfo.HasValue && r.Value == null))
                    return (error ??= new(request.Id, _namePublic, type)).Add(new PipeResponseException("Both Value and ErrorInfo null. WriteRead not sound.")
                        .WithMelranexStackTrace());
                
                return res;
            }
        }

        // Reached when no attempt got as far as the read, for example after three failed writes.
        PipeTrace.Log.ClientWriteRequestReadResponseStop(request.Id, typeHash);
        return error ??= new(request.Id, _namePublic, type);
    }

    private async void RequestCancelOnce(IpcRequest request)
    {
        // A request that is already a cancel message gets no further cancel message.
        if (request.MessageType == "cancel")
            return; // do not wait canceled wait read.

        var typeHash = request.GetTypeHash();
        try
        {
            // The whole cancel exchange has its own deadline, because the read token that
            // triggered this callback is already cancelled.
            using var cts = new CancellationTokenSource(PipeStreamConfig.ClientTimeoutCancelRequest);
            PipeTrace.Log.ClientRequestCancelStart(typeHash, request.Id);
            using PipeStreamExclusive? pipe = (await _pool.TryEnterOrConnect(_namePublic, false, cts.Token)
                .ConfigureAwait(false))
                    .GetValueOr(_ => null!);

            // The pool is not queued on here, so without a pipe the cancel is dropped and only
            // traced.
            if (pipe is null)
            {
                PipeTrace.Log.ClientRequestCancelError(typeHash, request.Id, CancelError.PipeNoEnter);
                return;
            }

            var req = IpcRequest.CanceledFrom(request);
            await pipe.TryWriteDrain(_privateReadWrite, _timeouts, req, cts.Token).ConfigureAwait(false);
            var tryResult = await pipe.TryRead<IpcResponse>(_privateReadWrite, cts.Token).ConfigureAwait(false);
            // The reply's content is ignored, and only a read failure is traced.
            tryResult.SelectError(err =>
            {
                PipeTrace.Log.ClientRequestCancelError(typeHash, request.Id, CancelError.ReadException);
                return err;
            });
        }
        catch (Exception ex)
        {
            // Nothing awaits this method, so every exception is logged and swallowed here.
            PipeRequestCancelException cancelEx = new("Request cancelation thrown in between, " +
                "not sound implementation.",
                ex);

            using (_logger.BeginScope(ExceptionExtensionsForPipes.ErrorReport))
                _logger.LogError(cancelEx.WithMelranexStackTrace(), "Request Cancel failed");

            PipeTrace.Log.ClientRequestCancelError(typeHash, request.Id, CancelError.UnexpectedException);
            return;
        }
        finally
        {
            PipeTrace.Log.ClientRequestCancelStop(typeHash, request.Id);
        }
    }
}
