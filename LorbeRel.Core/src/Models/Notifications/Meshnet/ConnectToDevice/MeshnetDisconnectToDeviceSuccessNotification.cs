namespace LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;

/// <summary>
/// TimeValue is how long the connection lasted, in seconds; ConnectionId, when set, is the id the
/// disconnect intent was stored under.
/// </summary>
public class MeshnetDisconnectToDeviceSuccessNotification : Event
{
    public MeshnetDisconnectToDeviceSuccessNotification()
    {
    }

    public MeshnetDisconnectToDeviceSuccessNotification(int? timeValue)
    {
        TimeValue = timeValue;
    }

    public int? TimeValue { get; set; }

    public Guid ConnectionId { get; set; }
}
