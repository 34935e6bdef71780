/*
 * Empty event published at startup when no renewal token exists and the no-network banner feature
 * is enabled.
 */
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Authentication.Startup
{
    public sealed record AppInitializedWithLoggedOutUser : IBaseEvent;
}
