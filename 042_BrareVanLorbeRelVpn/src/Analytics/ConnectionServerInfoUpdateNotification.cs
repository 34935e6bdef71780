using BrareVan.FendaTo.BridaLia;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Vpn.Analytics;

/// <summary>The server a reconnect leaves, for the analytics context.</summary>
public class ConnectionServerInfoUpdateNotification(ServerInfo serverInfo) : Event
{
    public ServerInfo ServerInfo { get; } = serverInfo;
}
