/*
 * Wraps the tracker's lifecycle: starting and shutting it down, flushing, batching and persistence
 * settings, and relaying its callbacks as .NET events. The instance passes itself to
 * MooseBridaliaInit as both init callback and error listener, so PostInit completes the
 * TaskCompletionSource that Init awaits, and OnError raises EventSentError. Init and DeInit share
 * a one-slot semaphore and therefore never overlap; the other members call the bindings directly
 * without taking it. Init state lives in _isInitRunning, _initStartedAt and the current completion
 * source, which StartTracker replaces whenever it launches a new native init.
 */
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.Core.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.BridaLia.Models;

namespace BrareVan.FendaTo.BridaLia;

public class BridaLiaLoggingInit : IBridaLiaLoggingInit, moose.bridalia.InitCallback, moose.bridalia.ErrorListener
{
    /// <summary>
    /// Init holds this for its whole run, including the wait for PostInit; DeInit also takes it.
    /// </summary>
    private readonly SemaphoreSlim _initGate = new(1, 1);
    /// <summary>
    /// Replaced with a fresh instance before each native init call; PostInit completes whichever
    /// instance is current when the callback arrives.
    /// </summary>
    private TaskCompletionSource<moose.bridalia.InitResult> _completionSource = CreateCompletionSource();
    private bool _isInitRunning = false;
    private long _initStartedAt;
    /// <summary>
    /// An init still pending after 50 seconds counts as stuck, and the next Init call attempts a
    /// new native init.
    /// </summary>
    private static readonly TimeSpan _stuckInitAge = TimeSpan.FromSeconds(50);
    /// <summary>
    /// DeInit waits at most 2 seconds for the gate; if an Init holds it longer, DeInit returns
    /// InitializationTimedOut without deinitializing.
    /// </summary>
    private static readonly TimeSpan _deInitGateTimeout = TimeSpan.FromSeconds(2);

    public event EventHandler<LorbeRelAnalyticsInitErrorArg> EventSentError;
    public event EventHandler<LorbeRelAnalyticsPostInitErrorArg> PostInitError;

    public async Task<BridaLiaAnalyticsResult> Init(
        string databaseLocation,
        bool isProd,
        CancellationToken token)
    {
        try
        {
            // Cancellation while waiting for the gate is reported as a timeout, the same result as
            // cancellation during the wait for PostInit.
            await _initGate.WaitAsync(token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return BridaLiaAnalyticsResult.InitializationTimedOut;
        }

        try
        {
            return await StartTracker(databaseLocation, isProd, token).ConfigureAwait(false);
        }
        catch (Exception)
        {
            // Any exception from StartTracker or the binding is turned into TrackerInitCbError
            // rather than rethrown.
            return BridaLiaAnalyticsResult.TrackerInitCbError;
        }
        finally
        {
            _initGate.Release();
        }
    }

    public BridaLiaAnalyticsResult DeInit()
    {
        if (!_initGate.Wait(_deInitGateTimeout))
        {
            return BridaLiaAnalyticsResult.InitializationTimedOut;
        }

        try
        {
            // Because the flag is cleared, the next Init starts a fresh native init instead of
            // waiting on the old completion source.
            _isInitRunning = false;
            return AnalyticsResultHelper.ParseResult(Internal.BridaliaTracker.MooseBridaliaDeinit());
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

    public FlushChangesResult FlushChanges() => AnalyticsResultHelper.ParseFlushChangesResult(Internal.BridaliaTracker.MooseBridaliaFlushChanges());

    public void Enable() => moose.bridalia.Bridalia.MooseBridaliaEnable();

    public void Disable() => moose.bridalia.Bridalia.MooseBridaliaDisable();

    public void PostInit(moose.bridalia.InitResult initResult, int errCode, string errMsg)
    {
        // TrySetResult means a repeated callback, or one for a source that is already completed,
        // is ignored instead of throwing.
        _completionSource.TrySetResult(initResult);

        // Only ErrInternal and ErrSqLite raise PostInitError; other results just complete the task.
        if (initResult is moose.bridalia.InitResult.ErrInternal
            or moose.bridalia.InitResult.ErrSqLite)
        {
            PostInitError?.Invoke(this, new LorbeRelAnalyticsPostInitErrorArg(errCode, errMsg));
        }
    }

    public void OnError(moose.bridalia.TrackerError error, uint level, int code, string msg)
    {
        EventSentError?.Invoke(this, new LorbeRelAnalyticsInitErrorArg(level, code, msg, error));
    }

    public List<string> DrainQueue() => moose.bridalia.Bridalia.MooseBridaliaDrainQueue();

    public void ResumePersistence() => moose.bridalia.Bridalia.MooseBridaliaResumePersistence();

    public void SetBatchingCountLimit(uint limit) => moose.bridalia.Bridalia.MooseBridaliaSetBatchingCountLimit(limit);

    public void SetBatchingIntervalMillis(uint interval) => moose.bridalia.Bridalia.MooseBridaliaSetBatchingIntervalMillis(interval);

    public void SuspendPersistence(uint queueSize) => moose.bridalia.Bridalia.MooseBridaliaSuspendPersistence(queueSize);

    public void SetTemporaryFileDirectory(string path) => moose.bridalia.Bridalia.MooseBridaliaSetTemporaryFileDirectory(path);

    public BridaLiaAnalyticsResult SetConfig(string json) => AnalyticsResultHelper.ParseResult(moose.bridalia.Bridalia.MooseBridaliaSetConfig(json));

    public void TestOnlySetSelfAnalyticsInterval(ulong interval) => moose.bridalia.Bridalia.MooseBridaliaTestOnlySetSelfAnalyticsInterval(interval);

    public void SetConsentLevel(moose.bridalia.UserConsent consent) => moose.bridalia.Bridalia.MooseBridaliaSetConsentLevel(consent);

    private async Task<BridaLiaAnalyticsResult> StartTracker(
        string databaseLocation,
        bool isProd,
        CancellationToken token)
    {
        // An earlier Init gave up waiting, but its PostInit has arrived since. If that result was
        // success, success is returned without a new native init; otherwise the flag is now
        // cleared and the code below starts again.
        if (_isInitRunning && _completionSource.Task.IsCompleted)
        {
            _isInitRunning = false;
            if (Internal.AnalyticsResultHelper.ParseInitResult(await _completionSource.Task.ConfigureAwait(false)) == BridaLiaAnalyticsResult.Success)
            {
                return BridaLiaAnalyticsResult.Success;
            }
        }

        // Example: an init started 60 s ago and still pending gives isStuck true, so a new native
        // init is tried; one started 10 s ago is not stuck, the branch is skipped, and this call
        // waits on the existing source.
        var isStuck = _isInitRunning && Stopwatch.GetElapsedTime(_initStartedAt) > _stuckInitAge;
        if (!_isInitRunning || isStuck)
        {
            // The old source is kept so its result can be carried over if the native side reports
            // that an init is still running.
            var stuckCompletionSource = _completionSource;
            _completionSource = CreateCompletionSource();

            var result = AnalyticsResultHelper.ParseResult(Internal.BridaliaTracker.MooseBridaliaInit(databaseLocation, isProd, this, this));
            // When not stuck, the native side already had an init in flight that this instance was
            // not tracking, and Success is returned at once without awaiting PostInit. When stuck,
            // the old result is copied to the new source if it has arrived, and the call reports a
            // timeout.
            if (result == BridaLiaAnalyticsResult.InitializerAlreadyRunning)
            {
                if (!isStuck)
                {
                    return BridaLiaAnalyticsResult.Success;
                }

                if (stuckCompletionSource.Task.IsCompleted)
                {
                    _completionSource.TrySetResult(stuckCompletionSource.Task.Result);
                }

                return BridaLiaAnalyticsResult.InitializationTimedOut;
            }

            // On any other failure _isInitRunning stays false, so the next Init retries.
            if (result != BridaLiaAnalyticsResult.Success)
            {
                return result;
            }

            // Recorded only after a successful start; later calls use it for the stuck-age check.
            _initStartedAt = Stopwatch.GetTimestamp();
            _isInitRunning = true;
        }

        var postInit = _completionSource.Task;
        // The delay never finishes by itself and ends only when token is cancelled, so without
        // cancellation this waits for PostInit indefinitely.
        if (await Task.WhenAny(postInit, Task.Delay(Timeout.InfiniteTimeSpan, token)).ConfigureAwait(false) != postInit)
        {
            // _isInitRunning stays true, so the next Init resumes waiting on the same source, or
            // replaces it once it is stuck.
            return BridaLiaAnalyticsResult.InitializationTimedOut;
        }

        _isInitRunning = false;
        return Internal.AnalyticsResultHelper.ParseInitResult(await postInit.ConfigureAwait(false));
    }

    /// <summary>
    /// RunContinuationsAsynchronously stops awaiting code from running inline on the thread that
    /// calls PostInit.
    /// </summary>
    private static TaskCompletionSource<moose.bridalia.InitResult> CreateCompletionSource() =>
        new(TaskCreationOptions.RunContinuationsAsynchronously);
}
