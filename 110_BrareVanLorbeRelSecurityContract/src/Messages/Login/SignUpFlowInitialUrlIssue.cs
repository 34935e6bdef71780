/*
 * Timestamped authentication event carrying only the inherited creation timestamp.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public sealed record SignUpFlowInitialUrlIssue : TimestampedAuthEvent;
