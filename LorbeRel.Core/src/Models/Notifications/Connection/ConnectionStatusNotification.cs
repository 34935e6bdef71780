namespace LorbeRel.Core.Models.Notifications.Connection;

/// <summary>
/// Common shape of the connection status events: TimeValue is the connection duration in seconds
/// (-1 where there is none), Domain the server's subdomain.
/// </summary>
public abstract class ConnectionStatusNotification : Event
{
    protected ConnectionStatusNotification()
    {
    }

    protected ConnectionStatusNotification(int timeValue, string? domain, string? vpnProviderVersion)
    {
        TimeValue = timeValue;
        Domain = domain;
        VpnProviderVersion = vpnProviderVersion;
    }

    public int TimeValue { get; set; }

    public string? Domain { get; set; }

    public string? VpnProviderVersion { get; set; }
}
