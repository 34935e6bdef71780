namespace LorbeRel.Core.Models.Notifications.Connection;

public class ConnectingCancelledNotification : ConnectionStatusNotification
{
    public ConnectingCancelledNotification()
    {
    }

    public ConnectingCancelledNotification(int timeValue, string? domain, string? vpnProviderVersion)
        : base(timeValue, domain, vpnProviderVersion)
    {
    }
}
