/*
 * Turns the native tracker's start-up, which accepts the request first and reports the real
 * outcome later through PostInit, into one awaitable result. Init and DeInit share a one-slot
 * semaphore so they never overlap. StartTracker calls the native init, then awaits a
 * TaskCompletionSource that PostInit fills. A caller cancelled mid-wait leaves _isInitRunning set,
 * so the next Init reuses that pending outcome unless the run is over 50 seconds old.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.AlriTra.Interfaces;
using BrareVan.FendaTo.AlriTra.Models;
using moose.debuggerapp;

namespace BrareVan.FendaTo.AlriTra;

/// <summary>
/// Handles the initialization of debug event analytics.
/// </summary>
public class DebuggerInit : IDebuggerInit, InitCallback, ErrorListener
{
    /// <summary>
    /// Example: a run started at 0 s and the next Init comes at 60 s; 60 &gt; 50, so the run counts
    /// as stuck and a fresh native init starts.
    /// </summary>
    private static readonly TimeSpan _stuckInitAge = TimeSpan.FromSeconds(50);
    /// <summary>
    /// Init can hold the gate indefinitely while it awaits PostInit, so DeInit gives up after this
    /// wait.
    /// </summary>
    private static readonly TimeSpan _deInitGateTimeout = TimeSpan.FromSeconds(2);
    private readonly SemaphoreSlim _initGate = new(1, 1);

    /// <summary>
    /// Replaced before each native init so that PostInit lands on the run being awaited.
    /// </summary>
    private TaskCompletionSource<InitResult> _completionSource = CreateCompletionSource();

    private bool _isInitRunning;
    private long _initStartedAt;

    /// <summary>
    /// Occurs when there is an event that was sent while initializing
    /// which was not successful.
    /// </summary>
    public event EventHandler<DebuggerAnalyticsInitErrorArg>? EventSentError;

    /// <summary>
    /// Occurs after the 'Init' completes the synchronous portion, but it may not
    /// succeed and could be returned as an error asynchronously.
    /// </summary>
    public event EventHandler<DebuggerAnalyticsPostInitErrorArg>? PostInitError;

    /// <inheritdoc />
    public async Task<BridaLiaAnalyticsResult> Init(string databasePath, bool isProd, CancellationToken token)
    {
        try
        {
            // Cancellation while queued is reported as a timeout; the gate was never taken, so
            // nothing is released.
            await _initGate.WaitAsync(token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return BridaLiaAnalyticsResult.InitializationTimedOut;
        }

        try
        {
            return await StartTracker(databasePath, isProd, token).ConfigureAwait(false);
        }
        catch
        {
            // Any exception from StartTracker maps to this one code, and the gate is still
            // released.
            return BridaLiaAnalyticsResult.TrackerInitCbError;
        }
        finally
        {
            _initGate.Release();
        }
    }

    /// <inheritdoc />
    public BridaLiaAnalyticsResult DeInit()
    {
        if (!_initGate.Wait(_deInitGateTimeout))
        {
            return BridaLiaAnalyticsResult.InitializationTimedOut;
        }

        try
        {
            // Cleared so the next Init starts a new native init instead of awaiting the old
            // source.
            _isInitRunning = false;

            return AnalyticsResultHelper.ParseResult(DebuggerTracker.MooseDebuggerappDeinit());
        }
        catch (Exception)
        {
            return BridaLiaAnalyticsResult.InitializationTimedOut;
        }
        finally
        {
            _initGate.Release();
        }
    }

    /// <inheritdoc />
    public FlushChangesResult FlushChanges()
    {
        return AnalyticsResultHelper.ParseFlushChangesResult(DebuggerTracker.MooseDebuggerappFlushChanges());
    }

    /// <inheritdoc />
    public void PostInit(InitResult initResult, int errCode, string errMsg)
    {
        // TrySetResult ignores repeated callbacks. Continuations run asynchronously, so
        // StartTracker does not resume on this callback thread.
        _completionSource.TrySetResult(initResult);

        if (initResult is InitResult.ErrInternal or InitResult.ErrSqLite)
        {
            // Event handling should be done like this beacuse only the wrapper should have access to the
            // error callback events, since those errors contain errors that should be sent to the server.
            PostInitError?.Invoke(this, new DebuggerAnalyticsPostInitErrorArg(errCode, errMsg));
        }
    }

    /// <inheritdoc cref="ErrorListener.OnError"/>
    public void OnError(TrackerError error, uint level, int code, string msg)
    {
        EventSentError?.Invoke(this, new DebuggerAnalyticsInitErrorArg(level, code, msg, error));
    }

    private async Task<BridaLiaAnalyticsResult> StartTracker(string databasePath, bool isProd, CancellationToken token)
    {
        // A previous caller was cancelled, but PostInit has since arrived. A success returns
        // without a new native init; an error clears the flag and falls through to retry.
        if (_isInitRunning && _completionSource.Task.IsCompleted)
        {
            _isInitRunning = false;
            var handledResult = ParseInitResult(await _completionSource.Task.ConfigureAwait(false));
            if (handledResult == BridaLiaAnalyticsResult.Success)
            {
                return BridaLiaAnalyticsResult.Success;
            }
        }

        var isStuck = _isInitRunning && Stopwatch.GetElapsedTime(_initStartedAt) > _stuckInitAge;
        if (!_isInitRunning || isStuck)
        {
            // Kept so that a result which landed on the old source just before the native call can
            // be carried over below.
            var previousCs = _completionSource;
            _completionSource = CreateCompletionSource();

            var initResult = AnalyticsResultHelper.ParseResult(
                DebuggerTracker.MooseDebuggerappInit(databasePath, isProd, this, this));

            if (initResult == BridaLiaAnalyticsResult.InitializerAlreadyRunning)
            {
                // With no run recorded here, an already-running native initializer is taken as
                // success without awaiting PostInit.
                if (!isStuck)
                {
                    return BridaLiaAnalyticsResult.Success;
                }

                // It's only due to unfortunate timing that a completion is only set after the result above.
                if (previousCs.Task.IsCompleted)
                {
                    _completionSource.TrySetResult(previousCs.Task.Result);
                }

                // The flag and start time are left unchanged, so the next Init again counts as
                // stuck.
                return BridaLiaAnalyticsResult.InitializationTimedOut;
            }

            if (initResult is not BridaLiaAnalyticsResult.Success)
            {
                return initResult;
            }

            _initStartedAt = Stopwatch.GetTimestamp();
            _isInitRunning = true;
        }

        var postInit = _completionSource.Task;
        // Task.Delay with an infinite span completes only on cancellation, so without it this
        // waits until PostInit arrives. On timeout _isInitRunning stays true for the next Init.
        if (await Task.WhenAny(postInit, Task.Delay(Timeout.InfiniteTimeSpan, token)).ConfigureAwait(false) != postInit)
        {
            return BridaLiaAnalyticsResult.InitializationTimedOut;
        }

        _isInitRunning = false;
        return ParseInitResult(await postInit.ConfigureAwait(false));
    }

    private static TaskCompletionSource<InitResult> CreateCompletionSource() =>
        new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// Any value outside the five named InitResult members maps to InitializationTimedOut.
    /// </summary>
    private static BridaLiaAnalyticsResult ParseInitResult(InitResult result) =>
        result switch
        {
            InitResult.OkAlreadyStarted or InitResult.OkEmptyContext or InitResult.OkExistingContext =>
                BridaLiaAnalyticsResult.Success,
            InitResult.ErrSqLite => BridaLiaAnalyticsResult.DebuggerSqLiteError,
            InitResult.ErrInternal => BridaLiaAnalyticsResult.DebuggerInternalError,
            _ => BridaLiaAnalyticsResult.InitializationTimedOut
        };
}
