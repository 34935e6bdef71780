/*
 * Activation strategy for segments whose parent implements INavigationConductor: it passes the
 * instance to the parent's ActivateChild and reports success. Any other parent, or no parent,
 * returns false so other strategies can try.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Error;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Activation.Strategies;

internal partial class NavigationConductorActivator : IInstanceActivationStrategy
{
    private readonly ILogger<NavigationConductorActivator> _logger;

    public NavigationConductorActivator(ILogger<NavigationConductorActivator> logger)
    {
        _logger = logger;
    }

    public async Task<bool> Activate(NavigationState state, CancellationToken ct)
    {
        var parent = state.Current.Parent;
        var instance = state.Current.Instance;

        if (parent is not INavigationConductor navigationConductor)
        {
            return false;
        }

        // Unlike the parent check, a missing child is an error rather than a skip, and it fails
        // navigation at the BeforeNavigating stage.
        if (instance is null)
        {
            throw new NavigationException(
                "Child instance cannot be null",
                state.Uri,
                state.Current.Name,
                NavigationStage.BeforeNavigating);
        }

        LogActivatingChildInstance(instance);

        await navigationConductor.ActivateChild(instance, ct);

        return true;
    }

    [LoggerMessage(LogLevel.Debug, "Activating child '{instance}'")]
    private partial void LogActivatingChildInstance(object instance);
}
