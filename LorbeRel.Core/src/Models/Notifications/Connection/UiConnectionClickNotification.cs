namespace LorbeRel.Core.Models.Notifications.Connection;

public class UiConnectionClickNotification : Event
{
    public UiConnectionClickNotification()
    {
    }

    public UiConnectionClickNotification(DateTime connectionIntentTime, int? protocolServerCount)
    {
        ConnectionIntentTime = connectionIntentTime;
        ProtocolServerCount = protocolServerCount;
    }

    public DateTime ConnectionIntentTime { get; set; }

    public int? ProtocolServerCount { get; set; }
}
