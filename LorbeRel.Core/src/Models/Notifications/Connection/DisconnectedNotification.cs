namespace LorbeRel.Core.Models.Notifications.Connection;

public class DisconnectedNotification : ConnectionStatusNotification
{
    public DisconnectedNotification()
    {
    }

    public DisconnectedNotification(int timeValue, string? domain, string? vpnProviderVersion)
        : base(timeValue, domain, vpnProviderVersion)
    {
    }
}
