namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifetime;

/// <summary>
/// Properties provided to lifetime handlers of any type.
/// </summary>
/// <param name="Event">Current lifetime event.</param>
public sealed record LifetimeHandlerProperties(LifetimeEvent Event);
