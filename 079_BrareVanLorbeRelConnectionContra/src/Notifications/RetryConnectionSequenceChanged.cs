/*
 * Links a connection ID to the array of protocols in its retry sequence.
 */
using System;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Connection.Contracts.Notifications;

public record struct RetryConnectionSequenceChanged
{
    public Guid ConnectionId { get; init; }
    public VpnProtocol[] ConnectionProtocolSequence { get; init; }
}
