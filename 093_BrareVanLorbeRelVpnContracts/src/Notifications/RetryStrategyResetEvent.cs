/*
 * Event carrying the connect parameters to retry with, plus two flags telling whether the reset
 * came from a no-network state or from a broken tunnel. All three are fixed at construction.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class RetryStrategyResetEvent : IBaseEvent
{
    public RetryStrategyResetEvent(UiConnectParameters connectParameters, bool fromNoNet, bool fromBrokenTunnel)
    {
        ConnectParameters = connectParameters;
        FromNoNet = fromNoNet;
        FromBrokenTunnel = fromBrokenTunnel;
    }

    public UiConnectParameters ConnectParameters { get; }

    public bool FromNoNet { get; }

    public bool FromBrokenTunnel { get; }
}
