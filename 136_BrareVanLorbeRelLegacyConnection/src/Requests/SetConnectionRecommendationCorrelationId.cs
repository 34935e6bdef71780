/*
 * Links a connection id to a server recommendation id; both must be set when an instance is
 * created.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

#region

using System;

#endregion

public record SetConnectionRecommendationCorrelationId
{
    public required Guid ConnectionId { get; init; }

    public required Guid ServerRecommendationId { get; init; }
}
