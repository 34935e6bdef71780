/*
 * Mutable record struct pairing the previous and new link state, compared by value on both.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public record struct TelioLinkStateChanged(LinkState PreviousState, LinkState NewState) : IBaseEvent
{
    public LinkState PreviousState { get; set; } = PreviousState;

    public LinkState NewState { get; set; } = NewState;
}
