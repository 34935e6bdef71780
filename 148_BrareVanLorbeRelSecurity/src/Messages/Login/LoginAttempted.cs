/*
 * Timestamped, payload-free event that AuthAnalyticsHandler publishes as a login attempt.
 */
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public sealed record LoginAttempted : TimestampedAuthEvent;
