namespace LorbeRel.Core.Models.Notifications.Connection;

public class UiDisconnectIntentNotification : Event
{
    public UiDisconnectIntentNotification()
    {
    }

    public UiDisconnectIntentNotification(bool isTelioAdapterIssue)
    {
        IsTelioAdapterIssue = isTelioAdapterIssue;
    }

    public bool IsTelioAdapterIssue { get; set; }
}
