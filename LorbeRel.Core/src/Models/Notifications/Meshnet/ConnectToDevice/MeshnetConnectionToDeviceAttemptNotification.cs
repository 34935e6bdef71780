namespace LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;

public class MeshnetConnectionToDeviceAttemptNotification : Event
{
    public MeshnetConnectionToDeviceAttemptNotification()
    {
    }

    public MeshnetConnectionToDeviceAttemptNotification(DateTime connectionIntentTime)
    {
        ConnectionIntentTime = connectionIntentTime;
    }

    public DateTime ConnectionIntentTime { get; set; }
}
