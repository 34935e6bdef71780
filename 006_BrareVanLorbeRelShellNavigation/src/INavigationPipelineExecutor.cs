using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation;

/// <summary>
/// Runs navigation processing for one NavigationState and honours the cancellation token.
/// </summary>
internal interface INavigationPipelineExecutor
{
    Task Process(NavigationState state, CancellationToken ct);
}
