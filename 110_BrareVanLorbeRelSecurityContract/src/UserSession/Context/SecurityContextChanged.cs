/*
 * An event that carries the new security context after a change.
 */
using BrareVan.LorbeRel.Security.Contracts;

namespace BrareVan.LorbeRel.Security.Contracts.UserSession.Context
{
    public readonly record struct SecurityContextChanged(
        SecurityContext SecurityContext
    );
}
