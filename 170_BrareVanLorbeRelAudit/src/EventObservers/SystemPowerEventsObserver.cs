/*
 * Records when the operating system is active or inactive, from two sources: live power-mode
 * changes raised by the system event bus, and periodic scans of the event log for sleep, standby
 * and event log service start and stop entries. OnAfterInit starts everything. It schedules a
 * one-time configuration refresh, a periodic configuration check that turns the bus subscription
 * and the read timer on or off when audit enablement changes, and a read timer. Each scan covers
 * the audit period plus a tolerance, drops unpaired events that lie inside a pair, and passes the
 * result to the repository. An async lock serializes the scans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Concurrency;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Application;
using BrareVan.LorbeRel.Audit.Common;
using BrareVan.LorbeRel.Audit.Configuration;
using BrareVan.LorbeRel.Audit.EventLog;
using BrareVan.LorbeRel.Audit.Exceptions;
using BrareVan.LorbeRel.Audit.Models;
using BrareVan.LorbeRel.Audit.Repository;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;

namespace BrareVan.LorbeRel.Audit.EventObservers;

public class SystemPowerEventsObserver : IDisposable, IAfterInit, ISystemPowerEventsObserver
{
    private readonly ILogger _log;
    private readonly ISystemEventBus _systemEventBus;
    private readonly IPeriodicTaskFactory _periodicTaskFactory;
    private readonly IEventLogSource _eventLog;
    private readonly IAuditEventsRepository _activityEventsRepository;
    private readonly ICrashReporting _crashReporting;
    private readonly IAuditConfiguration _auditConfiguration;
    private readonly IDateTimeProvider _dateTimeProvider;
    private readonly AsyncLock _processEventsLock;
    /// <summary>
    /// These two id lists tell the event log source which entries count as the system going up and
    /// which as it going down.
    /// </summary>
    private readonly IList<EventLogEventId> _eventIdsForSystemUp;
    private readonly IList<EventLogEventId> _eventIdsForSystemDown;
    /// <summary>
    /// Fetched once in the constructor and stamped on every AuditEvent this observer creates.
    /// </summary>
    private readonly Guid _sessionId;

    private IPeriodicTask? _timerForReadEventLog;
    private IPeriodicTask? _periodicConfigCheck;
    private IPeriodicTask? _onceConfigRefresh;
    /// <summary>
    /// Null until the first scan run by the read timer; from then on it holds the time the last
    /// timed scan began.
    /// </summary>
    private DateTime? _lastObservedTime;
    private bool _isAuditEnabled;

    public SystemPowerEventsObserver(ISystemEventBus systemEventBus, IPeriodicTaskFactory periodicTaskFactory,
        IEventLogSource eventLog, IAuditEventsRepository activityEventsRepository, ICrashReporting crashReporting,
        IAuditConfiguration auditConfiguration, ILoggerFactory loggerFactory, IDateTimeProvider dateTimeProvider,
        ISessionIdentityProvider sessionIdentityProvider)
    {
        _eventIdsForSystemUp = new List<EventLogEventId>
        {
            EventLogEventId.SystemResumedFromSleep, EventLogEventId.EventLogServiceStarted,
            EventLogEventId.ExitingModernStandby
        };
        _eventIdsForSystemDown = new List<EventLogEventId>
        {
            EventLogEventId.SystemEnteringSleep, EventLogEventId.EventLogServiceStopped,
            EventLogEventId.EnteringModernStandby
        };

        _systemEventBus = systemEventBus;
        _periodicTaskFactory = periodicTaskFactory;
        _eventLog = eventLog;
        _activityEventsRepository = activityEventsRepository;
        _crashReporting = crashReporting;
        _auditConfiguration = auditConfiguration;
        _dateTimeProvider = dateTimeProvider;
        _processEventsLock = new AsyncLock();
        _log = loggerFactory.CreateLogger("AuditPublish");
        _sessionId = sessionIdentityProvider.GetSessionId();
    }

    public void Dispose()
    {
        _timerForReadEventLog?.Stop();
        _periodicConfigCheck?.Stop();
        _log.LogInformation("Service to read systems power audit events stopped.");
    }

    public Task OnAfterInit()
    {
        _log.LogInformation("Service to read systems power audit events starting.");

        // Earlier tasks are stopped before new ones are created, so running OnAfterInit again does
        // not leave old timers running.
        _onceConfigRefresh?.Stop();

        // Re-checks enablement once after Constants.OnceTaskRunDelay, using the same change
        // handling as the periodic configuration check.
        _onceConfigRefresh = _periodicTaskFactory.CreateOneTime(Constants.OnceTaskRunDelay);
        _onceConfigRefresh.Start(RefreshOnce, false);

        //First time to get current status
        _isAuditEnabled = _auditConfiguration.IsAuditEnabled();

        _timerForReadEventLog?.Stop();
        _periodicConfigCheck?.Stop();

        _periodicConfigCheck = _periodicTaskFactory.Create(_auditConfiguration.GetPeriodForConfigurationRefresh());
        _periodicConfigCheck.Start(RefreshAuditConfiguration, false);

        // The read timer is created and started even when audit is disabled; in that case each
        // scan returns early in OnReadEventLogPeriodElapsed.
        _timerForReadEventLog = _periodicTaskFactory.Create(_auditConfiguration.GetPeriodForCheckingToReadEventLog());

        //Register to events
        if (_isAuditEnabled)
        {
            // Removing the handler before adding it keeps at most one subscription when this code
            // runs more than once.
            _systemEventBus.PowerModeChanged -= OnSystemEventsOnPowerModeChanged;
            _systemEventBus.PowerModeChanged += OnSystemEventsOnPowerModeChanged;
        }

        _timerForReadEventLog.Start(OnPeriodElapsedCheckToReadEvents, true);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Runs a scan at once, without the read-period check, while still honoring enablement and the
    /// lock.
    /// </summary>
    public async Task ReadEventLog()
    {
        await OnReadEventLogPeriodElapsed();
    }

    private Task RefreshAuditConfiguration(CancellationToken ct = default)
    {
        _log.LogInformation("Refresh audit configuration started.");

        var newAuditState = _auditConfiguration.IsAuditEnabled();

        // Only a change in enablement does anything here; an unchanged value leaves the
        // subscriptions and timers as they are.
        if (newAuditState == _isAuditEnabled)
        {
            return Task.CompletedTask;
        }

        _isAuditEnabled = newAuditState;

        if (_isAuditEnabled)
        {
            _log.LogInformation("Audit is enabled from configuration.");

            _systemEventBus.PowerModeChanged -= OnSystemEventsOnPowerModeChanged;
            _systemEventBus.PowerModeChanged += OnSystemEventsOnPowerModeChanged;

            // After audit is enabled again, the timer is restarted with
            // OnReadEventLogPeriodElapsed, which scans on every tick without the read-period check
            // done in OnPeriodElapsedCheckToReadEvents.
            _timerForReadEventLog?.Start(OnReadEventLogPeriodElapsed, true);
        }
        else
        {
            _log.LogInformation("Audit is disabled from configuration.");
            _systemEventBus.PowerModeChanged -= OnSystemEventsOnPowerModeChanged;
            _timerForReadEventLog?.Stop();
        }

        return Task.CompletedTask;
    }

    private async Task CollectSystemEventLogEvents(DateTime endAt, DateTime startFromWithTolerance)
    {
        var newAuditEvents = new List<AuditEvent>();
        // A Down event becomes Inactive and any other status becomes Active, with the creation
        // time converted to UTC.
        foreach (var eventLogEvent in RemoveEventsBetweenPairedEvents(await ReadEventLogs(endAt, startFromWithTolerance)))
        {
            _log.LogDebug("Converting EventLog event {event} into AuditEvent", eventLogEvent);

            newAuditEvents.Add(new AuditEvent(
                eventLogEvent.Created.ToUniversalTime(),
                eventLogEvent.Status == SystemPowerStatus.Down ? ActivityState.Inactive : ActivityState.Active,
                AuditTarget.Os,
                EventSource.EventLog,
                _sessionId));
        }

        // The cutoff is the start of the audit period without the tolerance. For example, with a
        // 7-day period read at 12:00, the cutoff is 12:00 seven days earlier.
        _activityEventsRepository.Update(newAuditEvents, EventSource.EventLog, _dateTimeProvider.Now - _auditConfiguration.GetSystemAuditPeriod());
    }

    /// <summary>
    /// Events are sorted by creation time. Paired events are always kept, and non-paired events
    /// between the opening and closing event of a pair are dropped. For example, A(pair p) at 1, X
    /// at 2, B(pair p) at 3 and Y at 4 yield A, B and Y.
    /// </summary>
    private IEnumerable<SystemPowerEvent> RemoveEventsBetweenPairedEvents(IEnumerable<SystemPowerEvent> newEventLogEvents)
    {
        var shouldRemoveEvents = false;
        var pairedEventId = Guid.Empty;

        foreach (var eventLogEvent in newEventLogEvents.OrderBy(e => e.Created))
        {
            if (eventLogEvent is PairedSystemPowerEvent pairedSystemEvent)
            {
                // The paired event is yielded before the state update, so both the opening and the
                // closing event survive the filter.
                yield return eventLogEvent;
                ResolvePairedEventState(ref shouldRemoveEvents, ref pairedEventId, pairedSystemEvent);
                continue;
            }

            if (!shouldRemoveEvents)
            {
                yield return eventLogEvent;
            }
        }
    }

    private void ResolvePairedEventState(ref bool shouldRemoveEvents, ref Guid pairedEventId,
        PairedSystemPowerEvent pairedSystem)
    {
        // Guid.Empty means no pair is open: a paired event here opens a pair, and a later event
        // with the same PairId closes it.
        if (pairedEventId == Guid.Empty)
        {
            pairedEventId = pairedSystem.PairId;
            shouldRemoveEvents = true;
        }
        else if (pairedEventId == pairedSystem.PairId)
        {
            pairedEventId = Guid.Empty;
            shouldRemoveEvents = false;
        }
        else
        {
            // A mismatched id leaves the original pair open, so dropping continues until an event
            // with the first PairId arrives, or until the batch ends.
            _log.LogInformation(
                "Fault when removing power events: started with {pairedEventId} but found {endPairId} for the end of pair.",
                pairedEventId, pairedSystem.PairId);
        }
    }

    private void OnSystemEventsOnPowerModeChanged(object? sender, SystemPowerModes e)
    {
        // Only these two modes are recorded, stamped with UTC now: Resume becomes Active and
        // EnteredStandby becomes Inactive. Any other mode is ignored.
        if (e is SystemPowerModes.Resume or SystemPowerModes.EnteredStandby)
        {
            _activityEventsRepository.Create(new AuditEvent(
                _dateTimeProvider.UtcNow,
                GetSystemStatus(e) == SystemPowerStatus.Down ? ActivityState.Inactive : ActivityState.Active,
                AuditTarget.Os,
                EventSource.ServiceProcess,
                _sessionId));
        }
    }

    private static SystemPowerStatus GetSystemStatus(SystemPowerModes systemPowerModes)
    {
        // Every mode other than Resume maps to Down.
        return systemPowerModes switch
        {
            SystemPowerModes.Resume => SystemPowerStatus.Up,
            _ => SystemPowerStatus.Down
        };
    }

    private async Task<IEnumerable<SystemPowerEvent>> ReadEventLogs(DateTime targetDateEnd, DateTime startFromWithTolerance)
    {
        // The event log read runs synchronously on the calling thread; only the tolerance-adjusted
        // start bounds it here.
        return await Task.FromResult(_eventLog.ReadSystemPowerEvents(_eventIdsForSystemUp, _eventIdsForSystemDown,
                startFromWithTolerance))
            .ConfigureAwait(false);
    }

    private async Task OnPeriodElapsedCheckToReadEvents(CancellationToken ct)
    {
        var now = _dateTimeProvider.Now;

        // The first tick scans at once. Later ticks scan only after the configured read period has
        // passed: with 30 minutes and a last scan at 10:00, a tick at 10:20 is skipped and one at
        // 10:31 scans.
        if (_lastObservedTime is null)
        {
            await OnReadEventLogPeriodElapsed(ct);

            // The time recorded is the one taken before the scan, and it is set even when the scan
            // returned early or failed.
            _lastObservedTime = now;
        }
        else
        {
            var timeElapsedFromLastObserved = now - _lastObservedTime;

            var requiredTimeSinceLastObserved = _auditConfiguration.GetPeriodForReadEventLog();

            if (timeElapsedFromLastObserved >= requiredTimeSinceLastObserved)
            {
                await OnReadEventLogPeriodElapsed(ct);

                _lastObservedTime = now;
            }
        }
    }

    private async Task OnReadEventLogPeriodElapsed(CancellationToken ct = default)
    {
        _log.LogInformation("Started reading systems power audit events.");

        if (!_isAuditEnabled)
        {
            _log.LogInformation("Calculate Os activities disabled.");
            return;
        }

        var endAt = _dateTimeProvider.Now;
        var startFrom = endAt - _auditConfiguration.GetSystemAuditPeriod();
        // For example, with endAt at 12:00, a 24-hour period and a 1-hour tolerance, the scan
        // starts at 11:00 the previous day.
        var startFromWithTolerance = startFrom - _auditConfiguration.GetSystemAuditTolerancePeriod();

        // Scans from the timer, from ReadEventLog and from re-enabling can overlap, so the lock
        // runs them one at a time.
        using var _ = await _processEventsLock.LockAsync();
        try
        {
            _log.LogDebug("Reading systems power audit events from {start} to {end}.", startFromWithTolerance, endAt);

            await CollectSystemEventLogEvents(endAt, startFromWithTolerance);
        }
        catch (Exception ex)
        {
            // Errors are logged and reported but not rethrown, so a failed scan does not escape
            // into the periodic task.
            _log.LogError(ex, "Reading systems power audit events failed.");
            _crashReporting?.SendException(new AuditException("Reading systems power audit events failed.", ex));
        }

        _log.LogInformation("Ended reading systems power audit events.");
    }

    /// <summary>
    /// The callback for the one-time task; the log lines show the enablement value before and after
    /// the refresh.
    /// </summary>
    private async Task RefreshOnce(CancellationToken ct)
    {
        _log.LogInformation("Starting prematured refresh on event reader. Internal _isAuditEnabled value {value}", _isAuditEnabled);
        await RefreshAuditConfiguration(ct);
        _log.LogInformation("Refresh executed. Internal _isAuditEnabled value {value}", _isAuditEnabled);
    }
}
