/*
 * Pairs a handler type with the lifetime properties it was registered under.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifetime;

public sealed record ModuleLifetimeHandlerRegistration(System.Type Type, in LifetimeHandlerProperties Properties);
