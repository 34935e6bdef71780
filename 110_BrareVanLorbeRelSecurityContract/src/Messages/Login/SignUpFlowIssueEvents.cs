using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Event that is sent when browser initialization fails.
/// </summary>
public sealed record SignUpFlowBrowserIssue : TimestampedAuthEvent;

/// <summary>
/// Event that is sent when no initial URL is available.
/// </summary>
public sealed record SignUpFlowInitialUrlIssue : TimestampedAuthEvent;
