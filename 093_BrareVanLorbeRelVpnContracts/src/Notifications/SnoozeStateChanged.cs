/*
 * Event describing a snooze change through snoozed, retry and aborted flags and a duration.
 * Aborted defaults to false and the duration to zero, and every property stays settable afterward.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using System;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class SnoozeStateChanged : IBaseEvent
{
    public SnoozeStateChanged(bool snoozed, bool retry, bool isAborted = false, TimeSpan duration = default)
    {
        Snoozed = snoozed;
        Retry = retry;
        IsAborted = isAborted;
        Duration = duration;
    }

    public bool Retry { get; set; }

    public bool Snoozed { get; set; }

    public bool IsAborted { get; set; }

    public TimeSpan Duration { get; set; }
}
