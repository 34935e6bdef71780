namespace LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;

public class MeshnetConnectionToDeviceCancelNotification : Event
{
}
