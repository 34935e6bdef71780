/*
 * Runs request/response queries over pipe posts. TryQuery gives each query a new Guid and stores a
 * result and an error completion source under it. It then posts a MarkedValue<TRequest> that
 * carries the id, this process id and the public server name, and waits for whichever comes first:
 * the result, the error or the timeout. On the answering side, TryRegister wraps a handler so that
 * it posts back a MarkedValue<TResult?> or a MarkedValue<ErrorInfo> with the same id to the
 * sender's pipe. DeferredContinue and DeferredContinueError are the post-target callbacks for
 * those replies. They share the two dictionaries with TryQuery and complete the source stored
 * under the reply's id.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Post;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.Pipes.Trace;
using BrareVan.ErrorDrain.Types;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.PubSub;

public sealed class PipeQuery : IQuery
{
    /// <summary>
    /// Pending result sources keyed by query id; TryQuery adds them, and DeferredContinue, the
    /// timeout path or the error-reply path takes them out.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, TaskCompletionSource<object>> _completions = new();
    /// <summary>
    /// Pending error sources keyed by the same ids as the result sources; DeferredContinueError,
    /// the timeout path or the success path takes them out.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, TaskCompletionSource<ErrorInfo>> _errors = new();
    /// <summary>
    /// Sent as SourceProcessID in outgoing requests and reported as the actual recipient when a
    /// reply finds no waiting query.
    /// </summary>
    private readonly int _pid = Environment.ProcessId;
    private readonly ILogger<PipeQuery> _logger;
    private readonly IPostTarget _postTarget;
    private readonly IQueryTarget _queryTarget;
    private readonly PipeServerSettings _serverSettings;
    private readonly ICacheControlSource _cacheControl;
    private readonly IPostSource _postSource;

    public PipeQuery(
        IPostSource postSource,
        IPostTarget postTarget,
        IQueryTarget queryTarget,
        PipeServerSettings serverSettings,
        ICacheControlSource cacheControl,
        ILogger<PipeQuery> logger
    )
    {
        _logger = logger;

        _postTarget = postTarget;
        _queryTarget = queryTarget;
        _serverSettings = serverSettings;
        _cacheControl = cacheControl;
        _postSource = postSource;
    }

    /// <summary>
    /// Callback for a result reply that completes the waiting TryQuery with the payload as object,
    /// leaving the type check to TryQuery. A reply whose id has no entry, because it timed out, was
    /// already answered or belongs to another process, is logged and traced as a dead end and is
    /// otherwise ignored.
    /// </summary>
    private Task DeferredContinue<TResult>(MarkedValue<TResult> paramMarked)
    {
        PipeTrace.Log.QueryDeferredContinue(paramMarked.Id);

        // Removing before SetResult means a duplicate reply with the same id takes the dead-end
        // branch instead of completing the same source twice.
        if (!_completions.TryRemove(paramMarked.Id, out TaskCompletionSource<object>? tcs))
        {
            _logger.LogError(
                "Received MarkedValue with Id '{ID}', but Continuation was not registered with that id, expected recipient: '{SourceProcessID}', actual recipient: '{ThisProcessID}'",
                paramMarked.Id,
                paramMarked.SourceProcessID,
                _pid
            );
            PipeTrace.Log.QueryDeferredDeadEnd(paramMarked.Id, _pid, paramMarked.SourceProcessID);
            return Task.CompletedTask;
        }

        _logger.LogDebug("DeferredContinue marked with '{ID}' exiting", paramMarked.Id);
        // The result source is created with RunContinuationsAsynchronously, so the rest of
        // TryQuery does not run inline inside this callback.
        tcs.SetResult(paramMarked.Value!);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Counterpart of DeferredContinue for error replies; it hands the remote ErrorInfo to the
    /// waiting TryQuery.
    /// </summary>
    private Task DeferredContinueError(MarkedValue<ErrorInfo> paramMarked)
    {
        PipeTrace.Log.QueryDeferredError(paramMarked.Id, paramMarked.Value.GetExceptionTypeHash());

        if (!_errors.TryRemove(paramMarked.Id, out TaskCompletionSource<ErrorInfo>? tcs))
        {
            _logger.LogError(
                "Received MarkedValue with Id '{ID}', but Error Continuation was not registered with that id, expected recipient: '{SourceProcessID}', actual recipient: '{ThisProcessID}'",
                paramMarked.Id,
                paramMarked.SourceProcessID,
                _pid
            );
            PipeTrace.Log.QueryDeferredDeadEnd(paramMarked.Id, _pid, paramMarked.SourceProcessID);
            return Task.CompletedTask;
        }

        _logger.LogDebug("DeferredContinueError marked with '{ID}' exiting", paramMarked.Id);
        tcs.SetResult(paramMarked.Value);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Registers the error callback first and then the result callback; &amp;&amp; stops at the
    /// first failure, so a failed error registration returns false without trying the result one.
    /// TryQuery checks the same pair in the opposite order.
    /// </summary>
    public bool TryRegisterDeferredContinuationOf<TRequest, TResult>() =>
        // important registration order; requirement comes from IPostTarget implementation
        _postTarget.TryRegisterTuple<MarkedValue<ErrorInfo>, MarkedValue<TRequest>>(DeferredContinueError)
        && _postTarget.TryRegisterTuple<MarkedValue<TResult>, MarkedValue<TRequest>>(DeferredContinue);

    /// <summary>
    /// Returns the reply value, or default when the payload is null. It returns a PipeError on an
    /// id collision, a failed post, a timeout or cancellation, an error reply, or a payload of the
    /// wrong type.
    /// </summary>
    internal async Task<Result<TResult?, PipeError>> TryQuery<TRequest, TResult>(
        TRequest data,
        QueryOptions options = default,
        CancellationToken ct = default
    )
    {
        // The tuple's type information supplies the hash for tracing and the type recorded in
        // every PipeError returned below.
        var type = TypeInformation.FromType(typeof((MarkedValue<TRequest>, MarkedValue<TResult>)));
        var id = Guid.NewGuid();

        PipeTrace.Log.QueryQueryStart(id, type.GetTypeHash());
        _logger.LogTrace("entering '{TypeName}' with '{ID}'", type.TypeName, id);

        // A default-valued argument is replaced so that the PostBackWait used for the timeout
        // comes from a constructed QueryOptions.
        if (options.IsDefault())
        {
            options = new QueryOptions();
        }

        // run registration early so that we clear out leftover ghost queries on the server;
        // query may have been called by someone else and we are now running without an appropriate handler registered;
        // the condition should be paired with the same check from TryRegisterDeferredContinuationOf method
        // which is called and the caller side of the query (subscriber);
        // the order of registration must be the opposite of the registration order from the TryRegisterDeferredContinuationOf method;
        var resultContinuationRegistered =
            !_postTarget.IsRegisteredTuple<MarkedValue<TResult>, MarkedValue<TRequest>>()
            && _postTarget.TryRegisterTuple<MarkedValue<TResult>, MarkedValue<TRequest>>(this.DeferredContinue);
        // Each registration runs only when its pair is not yet registered. When either one is
        // newly registered here, the cache control's RemoveAll is awaited before anything is
        // posted, and the BaseName of each returned key is logged.
        if (
            (
                !_postTarget.IsRegisteredTuple<MarkedValue<ErrorInfo>, MarkedValue<TRequest>>()
                && _postTarget.TryRegisterTuple<MarkedValue<ErrorInfo>, MarkedValue<TRequest>>(
                    DeferredContinueError
                )
            )
            | resultContinuationRegistered
        )
        {
            var removed = await _cacheControl.RemoveAll(ct).ConfigureAwait(false);
            foreach (var (key, value) in removed)
            {
                _logger.LogTrace("Invalidated cache on '{PipeName}'. Cache miss avoided.", key.BaseName);
            }
        }


        // Without RunContinuationsAsynchronously, SetResult in DeferredContinue would run the rest
        // of this method on the callback's thread.
        var completionResult = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        // TryAdd fails only when the id is already present, which for a fresh Guid means a
        // collision.
        if (!_completions.TryAdd(id, completionResult))
        {
            var error = new PipeInvalidOperationException("Unable to add continuation. Probable GUID collision.").WithMelranexStackTrace();
            PipeTrace.Log.QueryQueryStop(id, error.GetTypeHash());
            return new PipeError(id, type).Add(error);
        }

        var completionError = new TaskCompletionSource<ErrorInfo>();
        if (!_errors.TryAdd(id, completionError))
        {
            var error = new PipeInvalidOperationException("Unable to add error continuation. Probable GUID collision.").WithMelranexStackTrace();
            PipeTrace.Log.QueryQueryStop(id, error.GetTypeHash());
            return new PipeError(id, type).Add(error);
        }

        _logger.LogTrace("DeferredContinue marked with '{ID}' enlisted", id);

        // The id, process id and public server name in the request are what the handler side in
        // TryRegister uses to address its reply.
        Result<Unit, PipeError> result =
            await _postSource
            .PostTuple<MarkedValue<TRequest>, MarkedValue<TResult>>(
                id,
                new MarkedValue<TRequest>(id, _pid, _serverSettings.ServerNamePublic.BaseName, data),
                ct: ct
            )
            .ConfigureAwait(false);

        // A successful Unit maps to null through UnitToNull and a failure passes through, so a
        // non-null value means the post failed and its PipeError is returned as is.
        var error_ = result.GetValueAs<PipeError>(PipeError.UnitToNull, PipeError.PassThrough);
        if (error_ != null)
        {
            PipeTrace.Log.QueryQueryStop(id, error_.LastException.GetTypeHash());
            return error_;
        }

        _logger.LogTrace("DeferredContinue marked with '{ID}' waiting for post back", id);

        // The delay shares ct. A cancelled token makes the delay task finish first, so
        // cancellation is reported by the same timeout branch.
        var timeout = Task.Delay(options.PostBackWait, ct);
        var retTask = await Task.WhenAny(completionResult.Task, completionError.Task, timeout).ConfigureAwait(false);

        // Both entries are dropped so that a late reply finds nothing and ends in the callbacks'
        // dead-end branch.
        if (retTask == timeout)
        {
            _completions.TryRemove(id, out _);
            _errors.TryRemove(id, out _);

            var exception = new PipeInvalidOperationException(
                $"Stopped waiting for Query<{typeof(TRequest).GetReadableName()}, {typeof(TResult).GetReadableName()}> post back after {options.PostBackWait}. Make sure the query is registered on the other side and timeout is sufficient."
            ).WithMelranexStackTrace();
            PipeTrace.Log.QueryQueryStop(id, exception.GetTypeHash());
            return new PipeError(id, type).Add(exception);
        }

        // DeferredContinueError has already removed the error entry. Removing the result entry
        // here turns any later result reply for this id into a dead end.
        if (retTask == completionError.Task)
        {
            _completions.TryRemove(id, out _);

            ErrorInfo info = await completionError.Task.ConfigureAwait(false);
            _logger.LogTrace("erroring out '{TypeName}' with '{ID}'", type.TypeName, id);
            PipeTrace.Log.QueryQueryStop(id, info.GetExceptionTypeHash());
            return new PipeError(id, type).Add(info.IntoException());
        }

        // On success DeferredContinue has removed the result entry, and only the error entry is
        // left to drop.
        _errors.TryRemove(id, out _);

        var objectValue = await completionResult.Task.ConfigureAwait(false);
        // The payload arrives as object, so a mismatched value becomes a PipeError instead
        // of an invalid cast; a null payload is a valid result and is returned as default.
        if (objectValue is not null and not TResult)
        {
            var error = new PipeInvalidOperationException(
                $"PipeQuery expected '{typeof(TResult).GetReadableName()}', but got {objectValue?.GetType().GetReadableName() ?? "null"}"
            ).WithMelranexStackTrace();
            PipeTrace.Log.QueryQueryStop(id, error.GetTypeHash());
            return new PipeError(id, type).Add(error);
        }

        _logger.LogTrace("exiting '{TypeName}' with '{ID}'", type.TypeName, id);
        PipeTrace.Log.QueryQueryStop(id, 0);
        // A null payload gives default(TResult), so with TResult as int a null reply returns 0.
        return objectValue is TResult typeValue ? typeValue : default(TResult);
    }

    /// <summary>
    /// Older overload that turns a failure into the PipeError's LastException.
    /// </summary>
    [Obsolete("use Query with 'toException' transformation")]
    public async Task<TResult?> Query<TRequest, TResult>(
        TRequest data,
        QueryOptions options = default,
        CancellationToken ct = default
    )
    {
        Result<TResult?, PipeError> result = await TryQuery<TRequest, TResult>(data, options, ct).ConfigureAwait(false);
        return result.GetValue(err => err.LastException);
    }

    /// <summary>
    /// Lets the caller build the exception from the whole PipeError on failure.
    /// </summary>
    public async Task<TResult?> Query<TRequest, TResult>(
        TRequest data,
        Func<PipeError, Exception> toException,
        QueryOptions options = default,
        CancellationToken ct = default
    )
    {
        Result<TResult?, PipeError> result = await TryQuery<TRequest, TResult>(data, options, ct).ConfigureAwait(false);
        return result.GetValue(err => toException(err));
    }

    /// <summary>
    /// Registers the handler in two places. Registration on the query target is tried, and a
    /// failure there is only logged; the return value reflects only the post-target registration.
    /// That callback runs the handler and posts the result back under the request's id and
    /// SourceProcessID to the pipe named by SourcePipeName, or null when the request has none. An
    /// exception from the handler, or a failed result post, is sent back as an ErrorInfo reply
    /// instead of being propagated.
    /// </summary>
    public bool TryRegister<TRequest, TResult>(
        Func<TRequest, Task<TResult?>> handler,
        CancellationToken ct = default
    )
    {
        try
        {
            // The adapter drops the query target's cancellation token and passes the request
            // through with a null-forgiving operator.
            _queryTarget.Add<TRequest, TResult>((TRequest? q, CancellationToken _) => handler(q!));
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Unable to register IQuery handler forward-compatible with IQuerySource");
        }

        return _postTarget
            .TryRegisterTuple<MarkedValue<TRequest>, MarkedValue<TResult>>(
                async paramMarked =>
                {
                    _logger.LogTrace("Handler marked with '{ID}' executing", paramMarked.Id);
                    PipeTrace.Log.QueryExecuteStart(paramMarked.Id);

                    try
                    {
                        TResult? resultValue;

                        try
                        {
                            resultValue = await handler(paramMarked.Value!).ConfigureAwait(false);
                            _logger.LogTrace(
                                "Handler marked with '{ID}' finished, posting back",
                                paramMarked.Id
                            );
                            PipePublicName? sourcePipeName =
                                paramMarked.SourcePipeName == null ? null : new PipePublicName(paramMarked.SourcePipeName);

                            Result<Unit, PipeError> resultPosted =
                                await _postSource
                                .PostTuple<MarkedValue<TResult?>, MarkedValue<TRequest>>(
                                    paramMarked.Id,
                                    new MarkedValue<TResult?>(
                                        paramMarked.Id,
                                        paramMarked.SourceProcessID,
                                        _serverSettings.ServerNamePublic.BaseName,
                                        resultValue
                                    ),
                                    sourcePipeName,
                                    ct
                                )
                                .ConfigureAwait(false);

                            PipeError? resultPostError = resultPosted.GetValueAs<PipeError>(PipeError.UnitToNull,
                                PipeError.PassThrough
                            );
                            if (resultPostError != null)
                            {
                                // Throwing here sends a failed result post into the catch below,
                                // so the querying side gets an error reply instead of waiting
                                // until its timeout.
                                throw resultPostError.LastException;
                            }
                        }
                        catch (Exception e)
                        {
                            _logger.LogTrace(
                                "Handler marked with '{ID}' errored out, posting back error",
                                paramMarked.Id
                            );


                            // The message is "TypeName: message". When the exception has no stack
                            // trace, StackTrace(1) captures the current stack without this frame.
                            var error = new ErrorInfo(
                                e.GetType().GetReadableName() + ": " + e.Message,
                                e.StackTrace ?? new StackTrace(1).ToString(),
                                e.GetInfo(),
                                MethodCallInfo.FromException(e, false)
                            );

                            Result<Unit, PipeError> errorPosted =
                                await _postSource
                                .PostTuple<MarkedValue<ErrorInfo>, MarkedValue<TRequest>>(
                                    paramMarked.Id,
                                    new MarkedValue<ErrorInfo>(
                                        paramMarked.Id,
                                        paramMarked.SourceProcessID,
                                        _serverSettings.ServerNamePublic.BaseName,
                                        error
                                    ),
                                    paramMarked.SourcePipeName == null
                                        ? null
                                        : new PipePublicName(paramMarked.SourcePipeName),
                                    ct
                                )
                                .ConfigureAwait(false);


                            PipeError? errorPostError = errorPosted.GetValueAs<PipeError>(PipeError.UnitToNull,
                                PipeError.PassThrough
                            );
                            // A failed error post is only logged; the querying side then ends by
                            // its own timeout.
                            if (errorPostError != null)
                            {
                                _logger.LogWarning(
                                    errorPostError.LastException,
                                    "Handler marked with '{ID}' unable to post back the error",
                                    paramMarked.Id
                                );
                            }
                        }
                    }
                    finally
                    {
                        // The stop trace always pairs with the start trace, even when posting the
                        // error reply throws.
                        PipeTrace.Log.QueryExecuteStop(paramMarked.Id);
                        _logger.LogTrace("Handler marked with '{ID}' exiting", paramMarked.Id);
                    }
                }
            );
    }

    /// <summary>
    /// Mirrors TryRegister: a failed removal from the query target is only logged, and only the
    /// request-side post callback is unregistered. The reply callbacks used by TryQuery stay
    /// registered.
    /// </summary>
    public void Unregister<TRequest, TResult>()
    {
        try
        {
            _queryTarget.Remove<TRequest, TResult>();
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Unable to un-register IQuery handler forward-compatible with IQuerySource");
        }

        _postTarget.UnregisterTuple<MarkedValue<TRequest>, MarkedValue<TResult>>();
    }
}
