namespace LorbeRel.Core.Interfaces.Connection;

public interface IConnectionInAppNotifications
{
    Task RemoveActiveReconnectNotification();
}
