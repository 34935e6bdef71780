namespace LorbeRel.Core.Models.Notifications.Connection;

/// <summary>
/// Starts a connection flow, so the message center gives it new session ids.
/// </summary>
public class ConnectionFlowInitiated : Event
{
    public ConnectionFlowInitiated()
    {
    }

    public ConnectionFlowInitiated(DateTime connectionIntentTime)
    {
        ConnectionIntentTime = connectionIntentTime;
    }

    public DateTime ConnectionIntentTime { get; set; }

    public override bool IsSessionStarter => true;
}
