/*
 * Query for one connection flow's context, looked up by id and answered with a
 * ConnectionFlowContextResponse.
 */
using System;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.Contracts.Responses;

namespace BrareVan.LorbeRel.Connection.Contracts.Requests;

public readonly struct ConnectionFlowContextRequest : IQueryRequest<ConnectionFlowContextResponse>
{
    public Guid ConnectionFlowId { get; init; }
}
