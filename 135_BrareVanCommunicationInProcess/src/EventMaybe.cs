/*
 * Pairs an event with a predicate over events as an immutable value. default(EventMaybe) leaves
 * both members null.
 */
#nullable enable
using System;

namespace BrareVan.Communication.InProcess
{
    internal readonly struct EventMaybe
    {
        public EventMaybe(Func<IBaseEvent, bool> condition, IBaseEvent notification)
        {
            Condition = condition;
            Notification = notification;
        }

        internal Func<IBaseEvent, bool> Condition { get; }

        internal IBaseEvent Notification { get; }
    }
}
