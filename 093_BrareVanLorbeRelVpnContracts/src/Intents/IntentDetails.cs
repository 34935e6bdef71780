/*
 * Pairs an origin with a new random Guid, so details with equal origins still differ.
 */
using System;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;

namespace BrareVan.LorbeRel.Vpn.Contracts.Intents;

public sealed record IntentDetails(ConnectionActionIntentOrigin Origin)
{
    public Guid Id { get; } = Guid.NewGuid();
}
