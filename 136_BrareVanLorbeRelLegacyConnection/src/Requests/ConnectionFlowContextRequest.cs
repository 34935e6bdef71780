/*
 * Immutable request naming a connection flow, with Guid.Empty when unset.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

public readonly struct ConnectionFlowContextRequest
{
    public Guid ConnectionFlowId { get; init; }
}
