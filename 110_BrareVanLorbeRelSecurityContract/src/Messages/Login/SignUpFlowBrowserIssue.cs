/*
 * Timestamped authentication event with no payload beyond the inherited timestamp.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public sealed record SignUpFlowBrowserIssue : TimestampedAuthEvent;
