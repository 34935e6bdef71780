/*
 * Timestamped, payload-free event for a problem with the login flow's initial URL.
 */
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public sealed record LoginFlowInitialUrlIssue : TimestampedAuthEvent;
