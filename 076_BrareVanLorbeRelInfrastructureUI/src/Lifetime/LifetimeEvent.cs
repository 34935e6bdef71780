/*
 * Named points in the application lifetime, from AfterInit through BeforeShutdown.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifetime;

public enum LifetimeEvent
{
    AfterInit,
    BeforeStartup,
    AfterStartup,
    BeforeShutdown
}
