/*
 * Pairs a connection id with the ordered protocols to retry; a default instance holds a null
 * array.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

#region

using System;
using global::LorbeRel.Core.Models.Vpn;
#endregion

public record struct RetryConnectionSequenceChanged
{
    public Guid ConnectionId { get; init; }

    public VpnProtocol[] ConnectionProtocolSequence { get; init; }
}
