namespace LorbeRel.Core.Models.Notifications;

/// <summary>
/// Which of the two session ids (connection or connection flow) an event is stamped with.
/// </summary>
public enum EventSessionIdSource
{
    Connection,
    ConnectionFlow
}
