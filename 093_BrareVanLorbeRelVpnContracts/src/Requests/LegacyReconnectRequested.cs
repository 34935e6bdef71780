/*
 * Readonly struct event wrapping a reconnect request object with its options.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

public readonly struct LegacyReconnectRequested : IBaseEvent
{
    public LegacyReconnectRequested(VpnReconnectRequested request)
    {
        Request = request;
    }

    public VpnReconnectRequested Request { get; }
}
