/*
 * Contract to show dedicated-server notices: activating, could-not-connect and
 * too-many-connections.
 */
namespace BrareVan.LorbeRel.Vpn.Notifications.Contracts;

public interface IDedicatedServersNotificationService
{
    void ShowActivatingServerNotification();

    void ShowCouldNotConnectNotification();

    void ShowTooManyConnectionsNotification();
}
