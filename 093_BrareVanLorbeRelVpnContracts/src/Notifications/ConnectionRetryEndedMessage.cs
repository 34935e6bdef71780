/*
 * Event with no data; its type alone is the signal.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class ConnectionRetryEndedMessage : IBaseEvent
{
}
