/*
 * Event carrying a VPN error type, its message text and the VPN technology in use, all fixed at
 * construction.
 */
using MediatR;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public class ConnectingFailureNotification : Event
{
    /// <summary>
    /// Arguments are stored as given, with no checks.
    /// </summary>
    public ConnectingFailureNotification(VpnErrorType notificationError, string errorMessage, Technology vpnTechnology)
    {
        NotificationError = notificationError;
        ErrorMessage = errorMessage;
        VpnTechnology = vpnTechnology;
    }

    public VpnErrorType NotificationError { get; }

    public string ErrorMessage { get; }

    public Technology VpnTechnology { get; }
}
