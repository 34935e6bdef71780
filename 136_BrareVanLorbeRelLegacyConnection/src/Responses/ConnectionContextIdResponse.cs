/*
 * Value-equal pair of flow and connection ids, both Guid.Empty by default.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
public record struct ConnectionContextIdResponse
{
    public Guid ConnectionFlowId { get; init; }
    public Guid ConnectionId { get; init; }
}
