using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Activation.Strategies;

/// <summary>
/// One way to activate the current segment; true means it handled activation.
/// </summary>
internal interface IInstanceActivationStrategy
{
    Task<bool> Activate(NavigationState state, CancellationToken ct);
}
