/*
 * Query message that asks which protocol to try first for the connection flow with
 * ConnectionFlowId.
 */
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.Contracts.Responses;
using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Requests;

public readonly struct InitialProtocolRequest : IQueryRequest<InitialProtocolResponse>
{
    public Guid ConnectionFlowId { get; init; }
}
