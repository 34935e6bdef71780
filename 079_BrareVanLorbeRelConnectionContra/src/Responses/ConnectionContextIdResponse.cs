/*
 * Reply pairing a connection flow id with a connection id.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Responses;

public record struct ConnectionContextIdResponse
{
    public Guid ConnectionFlowId { get; init; }
    public Guid ConnectionId { get; init; }
}
