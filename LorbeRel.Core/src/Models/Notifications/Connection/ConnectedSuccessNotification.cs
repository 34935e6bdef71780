using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Notifications.Connection;

public class ConnectedSuccessNotification : ConnectionStatusNotification
{
    public ConnectedSuccessNotification()
    {
    }

    public ConnectedSuccessNotification(int timeValue, string? domain, ServerDescription? server, string? vpnProviderVersion)
        : base(timeValue, domain, vpnProviderVersion)
    {
        Server = server;
    }

    public ServerDescription? Server { get; set; }
}
