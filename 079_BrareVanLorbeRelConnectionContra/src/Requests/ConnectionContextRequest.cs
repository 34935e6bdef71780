/*
 * Query message that asks for a ConnectionContextResponse for the connection with the given
 * ConnectionId.
 */
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.Contracts.Responses;
using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Requests;

public readonly struct ConnectionContextRequest : IQueryRequest<ConnectionContextResponse>
{
    public Guid ConnectionId { get; init; }
}
