/*
 * Readonly struct event carrying the UI connect parameters, set once in the constructor and never
 * changed.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

public readonly struct LegacyConnectionRequested : IBaseEvent
{
    public LegacyConnectionRequested(UiConnectParameters uiConnectParameters)
    {
        UiConnectParameters = uiConnectParameters;
    }

    public UiConnectParameters UiConnectParameters { get; }
}
