/*
 * Declares awaitable callbacks for pushing connection state changes, Telio link state changes and
 * connection errors, each carried by its own notification type.
 */
using BrareVan.LorbeRel.Connection.Contracts.Notifications;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces;

public interface IVpnServiceCallbackGrpcV2
{
    Task OnConnectionStateChanged(ConnectionStateChanged notification);

    Task OnTelioLinkStateChanged(TelioLinkStateChanged notification);

    Task OnConnectionErrorOccurred(ConnectionErrorOccurred notification);
}
