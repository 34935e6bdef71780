using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Window.Activation.Strategies;

/// <summary>
/// Activates a window for the current navigation state asynchronously, without reporting success.
/// </summary>
internal interface IWindowActivationStrategy
{
    Task Activate(NavigationState state, CancellationToken ct);
}
