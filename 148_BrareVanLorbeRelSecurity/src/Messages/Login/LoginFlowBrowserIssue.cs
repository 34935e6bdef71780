/*
 * Timestamped, payload-free event for a browser problem during the login flow.
 */
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public sealed record LoginFlowBrowserIssue : TimestampedAuthEvent;
