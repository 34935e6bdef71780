/*
 * Declares one asynchronous handler for each notification type: connection state, Telio link
 * state, connection errors, and EnsConnectionErrorOccurred. The last type comes from the
 * ErrorNotificationService namespace rather than Notifications.
 */
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

public interface IVpnServiceCallbackGrpcV2
{
    Task OnConnectionStateChanged(ConnectionStateChanged notification);
    Task OnTelioLinkStateChanged(TelioLinkStateChanged notification);
    Task OnConnectionErrorOccurred(ConnectionErrorOccurred notification);
    Task OnEnsConnectionErrorOccurred(EnsConnectionErrorOccurred notification);
}
