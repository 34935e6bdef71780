/*
 * Empty MediatR notification with no payload; handlers receive only the signal.
 */
using BrareVan.Communication.InProcess;
using MediatR;

namespace BrareVan.LorbeRel.Network.Contracts.Messages;

public class TrustedWifiAvailabilityChanged : IBaseEvent, INotification
{
}
