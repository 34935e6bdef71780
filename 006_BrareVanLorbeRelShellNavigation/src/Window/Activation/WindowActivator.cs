/*
 * Pipeline step that looks up a window activation strategy keyed by the current segment's name in
 * a new scope and awaits it; segments without a strategy pass through unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using BrareVan.LorbeRel.Shell.Navigation.Window.Activation.Strategies;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Window.Activation;

internal class WindowActivator : INavigationPipelineProcessor
{
    private readonly IAppServiceProvider _appServiceProvider;

    public WindowActivator(IAppServiceProvider appServiceProvider)
    {
        _appServiceProvider = appServiceProvider;
    }

    public async Task Process(NavigationState state, CancellationToken ct)
    {
        // The scope lives until Activate completes, so scoped services the strategy uses stay
        // valid while it awaits.
        using var scope = _appServiceProvider.CreateScope();

        var strategy = scope.GetKeyedService<IWindowActivationStrategy>(state.Current.Name);
        if (strategy != null)
        {
            await strategy.Activate(state, ct);
        }
    }
}
