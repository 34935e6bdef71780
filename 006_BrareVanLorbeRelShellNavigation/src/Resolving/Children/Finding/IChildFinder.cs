using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolving.Children.Finding;

/// <summary>
/// Yields the candidate child objects for the current navigation state, possibly none.
/// </summary>
internal interface IChildFinder
{
    IEnumerable<object> Find(NavigationState state);
}
