/*
 * Wraps one service status-changed event inside another event object; the inner event is held
 * unchanged.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class VpnConnectionStatusQueueItem : IEvent
{
    public VpnConnectionStatusQueueItem(VpnConnectionServiceStatusChanged notification)
    {
        Notification = notification;
    }

    public VpnConnectionServiceStatusChanged Notification { get; }
}
