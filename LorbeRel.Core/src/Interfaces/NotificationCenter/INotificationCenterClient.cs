namespace LorbeRel.Core.Interfaces.NotificationCenter;

public interface INotificationCenterClient
{
    Task ConnectMqtt();

    Task DisconnectMqtt();

    Task TryRevokeToken();
}
