/*
 * Pairs an event with a predicate that decides which incoming message releases it.
 */
namespace BrareVan.Communication.InProcess;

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
