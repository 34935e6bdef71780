/*
 * Query message that asks for a new connection context within a flow, with an optional protocol;
 * the reply is a ConnectionContextIdResponse.
 */
using System;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.Contracts.Responses;
using LorbeRel.Core.Models.Vpn;

#nullable enable
namespace BrareVan.LorbeRel.Connection.Contracts.Requests;

public readonly struct NewConnectionContextRequest : IQueryRequest<ConnectionContextIdResponse>
{
    public Guid ConnectionFlowId { get; init; }
    /// <summary>
    /// Null when the caller names no protocol.
    /// </summary>
    public VpnProtocol? Protocol { get; init; }
    public bool FromNoNet { get; init; }
}
