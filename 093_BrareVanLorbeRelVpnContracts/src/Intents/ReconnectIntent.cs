/*
 * Event asking for a reconnect, tagged with where the request came from.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Vpn.Contracts.Intents;

public sealed record ReconnectIntent(ConnectionActionIntentOrigin Origin) : IConnectionActionIntent
{
    /// <summary>
    /// Built once from Origin; a with-expression copies this value as it is.
    /// </summary>
    public IntentDetails Details { get; } = new(Origin);
}
