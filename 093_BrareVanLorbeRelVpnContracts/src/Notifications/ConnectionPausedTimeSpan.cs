/*
 * Event carrying the remaining pause time; TimeLeft stays settable after construction.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using System;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class ConnectionPausedTimeSpan : IBaseEvent
{
    public TimeSpan TimeLeft { get; set; }

    public ConnectionPausedTimeSpan(TimeSpan timeLeft)
    {
        TimeLeft = timeLeft;
    }
}
