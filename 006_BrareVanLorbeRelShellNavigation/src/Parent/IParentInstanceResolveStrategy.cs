using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Parent;

/// <summary>
/// Resolves a parent object for the current segment; the result may be null.
/// </summary>
internal interface IParentInstanceResolveStrategy
{
    object? Resolve(NavigationState state, CancellationToken ct);
}
