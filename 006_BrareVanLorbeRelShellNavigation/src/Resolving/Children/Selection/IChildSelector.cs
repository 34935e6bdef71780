using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolving.Children.Selection;

/// <summary>
/// Chooses one object from the candidates for the given state, or returns null.
/// </summary>
internal interface IChildSelector
{
    object? Select(IEnumerable<object> children, NavigationState state);
}
