using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Deactivation.Strategies;

/// <summary>
/// Tracks a navigation state for later deactivation; the bool reports whether registration
/// happened.
/// </summary>
internal interface IDeactivationTrackingStrategy
{
    bool Register(NavigationState state);
}
