using System.Threading;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Parent;

/// <summary>
/// Resolves the explicitly provided navigation parent.
/// </summary>
internal class CurrentParentOverride : IParentInstanceResolveStrategy
{
    /// <inheritdoc/>
    public object? Resolve(NavigationState state, CancellationToken ct)
    {
        // Returns null when no parent was given in the options.
        return state.Options.Parent;
    }
}
