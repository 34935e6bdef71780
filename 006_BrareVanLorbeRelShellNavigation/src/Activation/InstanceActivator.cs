/*
 * Runs every registered activation strategy against the current segment and fails navigation when
 * none reports success. It does not stop at the first success: each strategy runs in order, so
 * more than one may act on the same instance.
 */
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Error;
using BrareVan.LorbeRel.Shell.Navigation.Activation.Strategies;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Activation;

internal class InstanceActivator : INavigationPipelineProcessor
{
    private readonly IEnumerable<IInstanceActivationStrategy> _activators;

    public InstanceActivator(IEnumerable<IInstanceActivationStrategy> activators)
    {
        _activators = activators;
    }

    public async Task Process(NavigationState state, CancellationToken ct)
    {
        var activated = false;
        foreach (var activator in _activators)
        {
            var result = await activator.Activate(state, ct);

            if (result)
            {
                activated = true;
            }
        }

        // An empty strategy list also ends here, raising the error at the BeforeNavigating stage.
        if (!activated)
        {
            throw new NavigationException(
                $"No suitable activator found for '{state.Current.Name}'",
                state.Uri,
                state.Current.Name,
                NavigationStage.BeforeNavigating);
        }
    }
}
