/*
 * Starts the FendaTo debugger tracker before service startup, retries a failed start in the
 * background, and stops the tracker before shutdown. OnBeforeStartup subscribes to the tracker's
 * error events and makes one init attempt. A non-permanent failure starts a retry loop that waits
 * through FendaToInitRetry.Delays between attempts. ShutDown cancels _shutdownCts, which ends that
 * loop and cancels any attempt in progress, then flushes, deinitializes and detaches the handlers.
 * Tracker errors become reports that depend on a shared feature flag and are deduplicated, and the
 * latest init error is kept for the final failure report.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.AlriTra.Models;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.FendaTo.Exceptions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.FendaTo;
using LorbeRel.Service.Contracts.Models.Settings.Analytics;

namespace BrareVan.LorbeRel.FendaTo.Analytics;

internal sealed class AnalyticsClient : IBeforeStartup, IBeforeShutdown, IAnalyticsTrackerShutdown
{
    /// <summary>
    /// Each init attempt, including every retry, gets its own fresh 30-second window.
    /// </summary>
    private static readonly TimeSpan _initTimeout = TimeSpan.FromSeconds(30);

    private readonly IFendaToDebuggerTracker _debuggerTracker;
    private readonly IAnalyticsServiceSettingsProvider _analyticsServiceSettingsProvider;
    private readonly ILogger<AnalyticsClient> _logger;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly TimeProvider _timeProvider;
    /// <summary>
    /// Holds the records already reported; when Add returns false for a record, it is not reported
    /// again.
    /// </summary>
    private readonly HashSet<FendaToTrackerErrorRecord> _loggedErrors = [];
    /// <summary>
    /// Cancelled once by ShutDown and never reset, so every later check of it sees cancellation.
    /// </summary>
    private readonly CancellationTokenSource _shutdownCts = new();

    /// <summary>
    /// Written by the post-init error handler and read when the retry loop gives up; volatile so
    /// the loop sees the handler's latest write.
    /// </summary>
    private volatile FendaToTrackerErrorRecord? _lastInitError;

    public AnalyticsClient(
        IFendaToDebuggerTracker debuggerTracker,
        IAnalyticsServiceSettingsProvider analyticsServiceSettingsProvider,
        ILogger<AnalyticsClient> logger,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig,
        TimeProvider timeProvider)
    {
        _debuggerTracker = debuggerTracker;
        _analyticsServiceSettingsProvider = analyticsServiceSettingsProvider;
        _logger = logger;
        _sharedFeatureConfig = sharedFeatureConfig;
        _timeProvider = timeProvider;
    }

    public async Task OnBeforeStartup()
    {
        try
        {
            // Failures are logged, not rethrown, so a tracker problem does not stop service
            // startup.
            await InitializeClient();
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, ex.Message);
        }
    }

    public Task OnBeforeShutdown(CancellationToken ct) => ShutDown(ct);

    public Task ShutDown(CancellationToken ct)
    {
        try
        {
            // Cancelling first means a pending retry delay or an attempt in progress is cancelled
            // before the tracker is torn down.
            _shutdownCts.Cancel();
            ShutDownClient(ct);
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, ex.Message);
        }

        return Task.CompletedTask;
    }

    private async Task InitializeClient()
    {
        // The handlers are attached before the first Init so that errors raised during it,
        // including the one stored in _lastInitError, are seen.
        _debuggerTracker.EventSentError += LogDebuggerEventSentError;
        _debuggerTracker.PostInitError += LogDebuggerInitError;

        _logger.LogInformation("Initializing FendaTo");

        var firstResult = await InitTracker();
        // A shutdown that began during the first attempt also ends here, so no retry loop starts.
        if (firstResult == BridaLiaAnalyticsResult.Success || _shutdownCts.IsCancellationRequested)
        {
            return;
        }

        // Not awaited: startup returns while retries continue, and the task is handed to
        // SafeIgnore.
        RetryTrackerInit(firstResult).SafeIgnore(_logger);
    }

    private async Task RetryTrackerInit(BridaLiaAnalyticsResult firstResult)
    {
        var result = firstResult;
        var attempt = 1;
        try
        {
            while (true)
            {
                // Gives up on a permanent result or once every delay has been used. With three
                // delays, attempts 1 to 3 wait Delays[0] to Delays[2], and the fourth failure
                // makes attempt 4 exceed the count; that is four Init calls, and the message
                // reports 4. A permanent first result reports 1.
                if (IsPermanent(result) || attempt > FendaToInitRetry.Delays.Count)
                {
                    var message = $"FendaTo debugger tracker initialization failed after {attempt} attempts with {result}, service analytics is unavailable until the service restarts";
                    var exception = new FendaToInitializationException(message, attempt, result, _lastInitError).StampStackTrace();
                    _logger.LogErrorReport(exception, message);
                    return;
                }

                var delay = FendaToInitRetry.Delays[attempt - 1];
                _logger.LogWarning("FendaTo debugger tracker initialization attempt {Attempts} returned {Result}, retrying in {Delay}", attempt, result, delay);
                await Task.Delay(delay, _timeProvider, _shutdownCts.Token);

                _shutdownCts.Token.ThrowIfCancellationRequested();

                result = await InitTracker();

                // Init may return a result instead of throwing once its token is cancelled, so
                // this check makes a shutdown during the attempt end the loop instead of counting
                // as a failure.
                _shutdownCts.Token.ThrowIfCancellationRequested();

                if (result == BridaLiaAnalyticsResult.Success)
                {
                    _logger.LogInformation("FendaTo debugger tracker initialization succeeded on attempt {Attempt}", attempt + 1);
                    return;
                }

                attempt++;
            }
        }
        catch (OperationCanceledException) when (_shutdownCts.IsCancellationRequested)
        {
            // The when filter limits this to shutdown; a cancellation thrown while shutdown is not
            // requested, such as one for the timeout alone, leaves the loop.
            _logger.LogInformation("Stopped retrying FendaTo debugger tracker initialization, because the service is shutting down");
        }
    }

    private async Task<BridaLiaAnalyticsResult> InitTracker()
    {
        using var timeout = new CancellationTokenSource(_initTimeout, _timeProvider);
        // Either the per-attempt timeout, which runs on the same clock as the retry delays, or a
        // shutdown cancels the attempt.
        using var attemptCts = CancellationTokenSource.CreateLinkedTokenSource(timeout.Token, _shutdownCts.Token);
        return await _debuggerTracker.Init(
            _analyticsServiceSettingsProvider.AnalyticsServiceDatabasePath,
            _analyticsServiceSettingsProvider.IsProd,
            attemptCts.Token);
    }

    private static bool IsPermanent(BridaLiaAnalyticsResult result)
    {
        // Only these two results stop retries at once; every other failure is retried.
        return result is BridaLiaAnalyticsResult.InputError or BridaLiaAnalyticsResult.WrapperCaughtException;
    }

    private void ShutDownClient(CancellationToken ct)
    {
        try
        {
            // When the caller's shutdown budget is already spent, flush and deinit are skipped,
            // but the finally block still detaches the handlers.
            if (ct.IsCancellationRequested)
            {
                _logger.LogWarning("Skipping FendaTo debugger tracker shutdown, because the shutdown timeout expired");
                return;
            }

            _logger.LogInformation("Stopping FendaTo debugger tracker");
            FlushTrackerChanges();

            var result = _debuggerTracker.DeInit();
            // A tracker that never started is logged as information, not reported as an error.
            if (result == BridaLiaAnalyticsResult.NotInitiated)
            {
                _logger.LogInformation("FendaTo debugger tracker was not running, nothing to deinit");
                return;
            }

            if (result != BridaLiaAnalyticsResult.Success)
            {
                var exception = (new FendaToTrackerDeInitException($"FendaTo debugger tracker deinit failed: {result}")).StampStackTrace();
                _logger.LogErrorReport(exception, exception.Message);
            }
        }
        finally
        {
            _debuggerTracker.EventSentError -= LogDebuggerEventSentError;
            _debuggerTracker.PostInitError -= LogDebuggerInitError;
        }
    }

    private void FlushTrackerChanges()
    {
        try
        {
            var result = _debuggerTracker.FlushChanges();
            if (result == FlushChangesResult.NotInitiated)
            {
                _logger.LogInformation("FendaTo debugger tracker was not running, nothing to flush");
            }
            else if (result != FlushChangesResult.Success)
            {
                _logger.LogError("FendaTo debugger tracker flush failed: {Result}", result);
            }
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, ex.Message);
        }
    }

    private void LogDebuggerInitError(
        object? sender,
        DebuggerAnalyticsPostInitErrorArg error)
    {
        var errorRecord = new FendaToTrackerErrorRecord(error.Message, error.Code, null, null);
        _lastInitError = errorRecord;

        // Falls back to a warning when the flag is off or the record is a duplicate, so init
        // errors are still logged.
        if (!LogFendaToError(errorRecord))
        {
            _logger.LogWarning("FendaTo debugger tracker init failed with code {Code}: {Message}", error.Code, error.Message);
        }
    }

    private void LogDebuggerEventSentError(
        object? sender,
        DebuggerAnalyticsInitErrorArg error)
    {
        // This path only reports through LogFendaToError, so it is dropped when the flag is off
        // or the same record was already reported.
        LogFendaToError(new FendaToTrackerErrorRecord(error.Message, error.Code, error.Level, error.TrackerError.ToString()));
    }

    private bool LogFendaToError(FendaToTrackerErrorRecord errorRecord)
    {
        // The flag is read through CurrentValue on every call, so a change to it takes effect
        // without a restart.
        if (!_sharedFeatureConfig.CurrentValue.ReportFendatoErrors)
        {
            return false;
        }

        if (!_loggedErrors.Add(errorRecord))
        {
            return false;
        }

        var exception = new FendaToTrackerException(errorRecord).StampStackTrace();
        _logger.LogErrorReport(exception, errorRecord.Message);
        return true;
    }
}
