/*
 * Immutable request carrying a connection flow id, which is Guid.Empty if unset.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
public readonly struct InitialProtocolRequest
{
    public Guid ConnectionFlowId { get; init; }
}
