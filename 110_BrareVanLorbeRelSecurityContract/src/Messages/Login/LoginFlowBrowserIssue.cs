/*
 * Auth event with no data of its own; it derives from TimestampedAuthEvent.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public sealed record LoginFlowBrowserIssue : TimestampedAuthEvent;
