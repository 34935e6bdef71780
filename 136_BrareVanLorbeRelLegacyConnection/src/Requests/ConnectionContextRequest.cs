/*
 * Immutable request naming one connection by Guid, which is Guid.Empty when unset.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

public readonly struct ConnectionContextRequest
{
    public Guid ConnectionId { get; init; }
}
