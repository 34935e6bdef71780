/*
 * Empty record published as a MediatR notification; handlers receive no payload.
 */
using BrareVan.Communication.InProcess;
using MediatR;

namespace BrareVan.LorbeRel.Network.Contracts.AppCapabilities;

public record WiFiCapabilitiesAccessChanged : IBaseEvent, INotification
{
}
