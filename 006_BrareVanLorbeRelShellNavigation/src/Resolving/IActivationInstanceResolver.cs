using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolving;

/// <summary>
/// Returns the instance to activate; unlike the parent resolver, its result is non-nullable.
/// </summary>
internal interface IActivationInstanceResolver
{
    object Resolve(NavigationState state);
}
