namespace BrareVan.LorbeRel.Security.Contracts.UserSession.Context;

/// <summary>
/// Query for the current user's SecurityContext, served by SecurityContextQueryHandler.
/// </summary>
public sealed record GetSecurityContext;
