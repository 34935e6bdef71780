/*
 * Connect request tagged with its origin; its Details, with a fresh Id, is built once at
 * construction.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Vpn.Contracts.Intents;

public sealed record ConnectIntent(ConnectionActionIntentOrigin Origin) : IConnectionActionIntent
{
    public IntentDetails Details { get; } = new(Origin);
}
