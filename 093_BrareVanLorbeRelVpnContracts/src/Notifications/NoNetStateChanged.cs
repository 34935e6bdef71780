/*
 * Immutable event whose connected flag is fixed at construction; it can be handled as a MediatR
 * INotification and an IBaseEvent.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications
{
    public sealed class NoNetStateChanged(bool isConnectedToNetwork)
        : IBaseEvent, INotification
    {
        public bool IsConnectedToNetwork { get; } = isConnectedToNetwork;
    }
}
