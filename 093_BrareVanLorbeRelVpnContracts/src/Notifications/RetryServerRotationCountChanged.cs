/*
 * Event carrying a rotation count in a public mutable field, zero when omitted.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class RetryServerRotationCountChanged : IBaseEvent
{
    public int Count;

    public RetryServerRotationCountChanged(int count = 0)
    {
        Count = count;
    }
}
