namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

/// <summary>
/// Properties of a view placed in a zone; views are ordered by <see cref="Weight"/>.
/// </summary>
public interface IViewProperties
{
    int Weight { get; }
}

/// <summary>
/// Properties of a view that needs none.
/// </summary>
public sealed record EmptyProperties;
