/*
 * Event wrapping a single VpnConnectionState value that cannot change after construction.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class VpnConnectionStateChanged : IBaseEvent
{
    public VpnConnectionStateChanged(VpnConnectionState state)
    {
        State = state;
    }

    public VpnConnectionState State { get; }
}
