namespace LorbeRel.Core.Models.Notifications;

/// <summary>
/// Base of the events that go through the message center and the event store. The message center
/// stamps both session ids; Timestamp is the UTC time the event was created.
/// </summary>
public class Event
{
    public Guid SessionId { get; set; }

    public Guid ConnectionSessionId { get; set; }

    public DateTime Timestamp { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// A session-starter event makes the message center start new session ids before stamping.
    /// </summary>
    public virtual bool IsSessionStarter => false;

    /// <summary>
    /// Milliseconds from the event's creation to now, rounded.
    /// </summary>
    public int DurationInMilliseconds() => (int)Math.Round((DateTime.UtcNow - Timestamp).TotalMilliseconds);

    /// <summary>
    /// Returns this event as T. A missing session id is reported and the event is still returned;
    /// an event of another type is reported and then fails the cast.
    /// </summary>
    public T ValidatedCast<T>(Action<string, string> reportFailure) where T : Event
    {
        if (this is not T typed)
        {
            reportFailure($"Event of type {GetType().Name} is not {typeof(T).Name}", typeof(T).Name);
            throw new InvalidCastException($"Event of type {GetType().Name} is not {typeof(T).Name}");
        }

        if (SessionId == Guid.Empty)
        {
            reportFailure("Event has no session id", typeof(T).Name);
        }

        return typed;
    }
}
