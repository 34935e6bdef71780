/*
 * Adds up, for each calendar day, how long one audit target was Active, taking one event at a
 * time. CalculateActivity ignores events for other targets. The first accepted event seeds a
 * current event at midnight. From then on, whenever the current state is Active, the time since
 * the current event is added to that event's day. A gap that crosses midnight is split into one
 * piece per day. Finish closes an Active interval left on an earlier day, and Clear resets the
 * object for reuse.
 */
using System;
using BrareVan.LorbeRel.Audit.Calculation.Os;
using BrareVan.LorbeRel.Audit.Common;
using BrareVan.LorbeRel.Audit.Extensions;
using BrareVan.LorbeRel.Audit.Models;
using LorbeRel.Core.Interfaces.DateTimeProvider;

namespace BrareVan.LorbeRel.Audit.Calculation;

internal class ActiveTimeSpan
{
    private readonly AuditTarget _target;
    private readonly IDateTimeProvider _dateTimeProvider;
    private readonly Guid _sessionId;
    private AuditEvent? _currentEvent;

    /// <summary>
    /// Keyed by the date at midnight. A missing day reads as zero, so += works on a new day without
    /// checking for the key first.
    /// </summary>
    internal DefaultDictionary<DateTime, TimeSpan> ActiveTimeSpans { get; } = new(() => TimeSpan.Zero);

    public ActiveTimeSpan(AuditTarget target, IDateTimeProvider dateTimeProvider, ISessionIdentityProvider sessionIdentityProvider)
    {
        _target = target;
        _dateTimeProvider = dateTimeProvider;
        _sessionId = sessionIdentityProvider.GetSessionId();
    }

    internal void CalculateActivity(AuditEvent newEvent)
    {
        if (!Initialize(newEvent))
        {
            return;
        }

        CalculateActiveTime(newEvent);
    }

    /// <summary>
    /// Must follow at least one accepted event, since _currentEvent is dereferenced with !.
    /// Example: if the state has been Active since 21:00 yesterday, yesterday gets three more
    /// hours, up to the next midnight.
    /// </summary>
    internal void Finish()
    {
        // case when day ends and last time interval is active we need to calculate it to last tick of the day
        if (_currentEvent!.State == ActivityState.Active)
        {
            // if day is same - we handled it by adding same day timestamp diff while calculating
            // but if day changed, it means we need to add rest for this day
            if (_currentEvent.TimeStamp.Date != _dateTimeProvider.Now.Date &&
                !_currentEvent.TimeStamp.IsLastTickOfTheDay())
            {
                ActiveTimeSpans[_currentEvent.TimeStamp.Date] += _currentEvent.TimeStamp.Date.AddDays(1) -
                                                                 _currentEvent.TimeStamp;
            }
        }
    }

    internal void Clear()
    {
        _currentEvent = null;
        ActiveTimeSpans.Clear();
    }

    private void CalculateActiveTime(AuditEvent newEvent)
    {
        if (_currentEvent!.TimeStamp.Date < newEvent.TimeStamp.Date)
        {
            // Example: Active at 22:00 on day 1 and the next event at 02:00 on day 3. Day 1 gets
            // 22:00 up to its last tick, day 2 gets midnight to its end, and the rest falls to day
            // 3 from midnight.
            CalculateActivityUntilEvent(newEvent);
        }

        if (_currentEvent.State == ActivityState.Active)
        {
            ActiveTimeSpans[_currentEvent.TimeStamp.Date] +=
                newEvent.TimeStamp.AddEndOfDayTick() - _currentEvent.TimeStamp;
            _currentEvent = newEvent;
        }
        else if (_currentEvent.State != newEvent.State)
        {
            _currentEvent = newEvent;
        }

        // Touches the current day so that it gets an entry even when nothing was added to it.
        ActiveTimeSpans[_currentEvent.TimeStamp.Date] += TimeSpan.Zero;
    }

    private void CalculateActivityUntilEvent(AuditEvent newEvent)
    {
        var daysDifference = (newEvent.TimeStamp.Date - _currentEvent!.TimeStamp.Date).TotalDays;

        for (var i = 1; i <= daysDifference; i++)
        {
            CalculateActiveTime(
                new AuditEvent(_currentEvent.TimeStamp.Date.AddDays(1).AddTicks(-1),
                    _currentEvent.State,
                    _currentEvent.AuditTarget,
                    _currentEvent.Source,
                    _sessionId
                )
            );

            _currentEvent = new AuditEvent(_currentEvent.TimeStamp.Date.AddDays(1),
                _currentEvent.State,
                _currentEvent.AuditTarget,
                _currentEvent.Source,
                _sessionId
            );
        }
    }

    private bool Initialize(AuditEvent newEvent)
    {
        if (newEvent.AuditTarget != _target)
        {
            return false;
        }

        // The first event counts from midnight of its day, and any state other than Active is
        // stored as Inactive.
        _currentEvent ??= new AuditEvent(newEvent.TimeStamp.Date,
            newEvent.State == ActivityState.Active ? ActivityState.Active : ActivityState.Inactive,
            newEvent.AuditTarget,
            newEvent.Source,
            _sessionId);

        return true;
    }
}
