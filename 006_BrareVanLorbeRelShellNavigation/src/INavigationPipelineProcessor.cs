using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation;

/// <summary>
/// One asynchronous navigation step; InstanceActivator and both argument invokers implement it.
/// </summary>
internal interface INavigationPipelineProcessor
{
    Task Process(NavigationState state, CancellationToken ct);
}
