/*
 * Timestamped, payload-free event for a failure to get the current user's data.
 */
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public sealed record FailedToGetCurrentUserData : TimestampedAuthEvent;
