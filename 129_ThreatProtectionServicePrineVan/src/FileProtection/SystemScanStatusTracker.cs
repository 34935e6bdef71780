/*
 * Tracks the system scan's lifecycle state under a single lock and mirrors each status change into
 * a state registry key. Start and Stop publish Running or Cancelling before calling the native
 * action, and roll that state back if the action throws. Progress reports refresh the status, and
 * progress that arrives while Idle is treated as a new scan. Complete returns the tracker to Idle
 * and also raises a completed event when an Ok result ends a Running scan.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.States;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtectionService.PrineVan.Exceptions;
using ThreatProtectionService.PrineVan.Configuration;

using Result = PrineVan.Result;
namespace ThreatProtectionService.PrineVan.FileProtection;

public sealed class SystemScanStatusTracker : ISystemScanStatusTracker
{
    private readonly IStateRegistry _stateRegistry;
    private readonly IEventSource _events;
    private readonly ILogger<SystemScanStatusTracker> _logger;
    private readonly object _lock;

    private SystemScanStatus _status;
    /// <summary>
    /// Refers to the scan object created by the last Start call; Complete clears it, and Start's
    /// rollback checks it by reference.
    /// </summary>
    private SystemScanStatus? _startedScan;

    public SystemScanStatusTracker(
        IStateRegistry stateRegistry,
        IEventSource events,
        ILogger<SystemScanStatusTracker> logger)
    {
        _stateRegistry = stateRegistry;
        _events = events;
        _logger = logger;
        _lock = new object();
        _status = new SystemScanStatus();
    }

    public SystemScanState State
    {
        get
        {
            lock (_lock)
            {
                return _status.State;
            }
        }
    }

    public void Start(Action nativeStart)
    {
        SystemScanStatus? previousStatus = null;
        SystemScanStatus? startedScan = null;

        lock (_lock)
        {
            if (_status.State == SystemScanState.Idle)
            {
                previousStatus = _status;
                startedScan = new SystemScanStatus { State = SystemScanState.Running };
                _startedScan = startedScan;
                PublishStatus(startedScan);
            }
        }

        try
        {
            // The native call runs without holding the lock, so other members can update the
            // status while it executes.
            nativeStart();
        }
        catch when (previousStatus is not null)
        {
            lock (_lock)
            {
                // Skips the rollback once Complete has cleared _startedScan or a later Start has
                // replaced it, so a finished or newer scan is not reset to the old status.
                if (ReferenceEquals(_startedScan, startedScan))
                {
                    PublishStatus(previousStatus);
                }
            }

            throw;
        }
    }

    public void Stop(Action nativeCancel)
    {
        var wasCancelling = false;

        lock (_lock)
        {
            if (_status.State == SystemScanState.Running)
            {
                PublishStatus(_status with { State = SystemScanState.Cancelling });
                wasCancelling = true;
            }
        }

        try
        {
            nativeCancel();
        }
        catch when (wasCancelling)
        {
            lock (_lock)
            {
                // Reverts only if the state is still Cancelling; if Complete has already set Idle,
                // the state stays Idle.
                if (_status.State == SystemScanState.Cancelling)
                {
                    PublishStatus(_status with { State = SystemScanState.Running });
                }
            }

            throw;
        }
    }

    public void ReportProgress(global::PrineVan.SystemScanProgress scanProgress)
    {
        lock (_lock)
        {
            var state = _status.State;
            if (state == SystemScanState.Idle)
            {
                _logger.LogInformation("System scan progress arrived while idle, tracking it as a new scan");
                state = SystemScanState.Running;
            }

            PublishStatus(scanProgress.ToSystemScanStatus(state, false));
        }
    }

    public void Complete(global::PrineVan.Result completed, global::PrineVan.SystemScanProgress scanProgress)
    {
        var shouldPublishCompleted = false;

        lock (_lock)
        {
            // For example, an Ok result while Cancelling gives false, so a cancelled scan becomes
            // Idle without a completed event.
            shouldPublishCompleted =
                completed == global::PrineVan.Result.Ok && _status.State == SystemScanState.Running;
            _startedScan = null;
            PublishStatus(scanProgress.ToSystemScanStatus(SystemScanState.Idle, shouldPublishCompleted));
        }

        if (shouldPublishCompleted)
        {
            // The task is discarded rather than awaited, so Complete returns without waiting for
            // the event to be sent.
            _ = PublishCompleted(scanProgress);
        }
    }

    private void PublishStatus(SystemScanStatus status)
    {
        // The in-memory status changes before the registry write, so it stays updated even when
        // Set throws and the error is only logged.
        _status = status;

        try
        {
            _stateRegistry.Set(
                "tp.FileProtection.SystemScan",
                status.Serialize(),
                true);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to publish the system scan status {Status}", status);
        }
    }

    private async Task PublishCompleted(global::PrineVan.SystemScanProgress progress)
    {
        // Pipe errors are turned into PrineVanUnknownException by the supplied callback.
        await _events.Publish(
            new SystemScanCompleted(progress.MalwareFound),
            error => PrineVanUnknownException.FromPipeError(error)).ConfigureAwait(false);
    }
}
