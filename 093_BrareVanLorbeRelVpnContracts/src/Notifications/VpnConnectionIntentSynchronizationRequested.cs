/*
 * Event carrying the id of the connect intent to synchronize, fixed at construction.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using System;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class VpnConnectionIntentSynchronizationRequested : IBaseEvent
{
    public VpnConnectionIntentSynchronizationRequested(Guid connectIntentId)
    {
        ConnectIntentId = connectIntentId;
    }

    public Guid ConnectIntentId { get; }
}
