namespace LorbeRel.Core.Models.Notifications.Connection;

public class AutoConnectOnTrustedWifiDisconnectNotification : Event
{
}
