/*
 * Runs the instance-resolving pipeline step. It looks up an IActivationInstanceResolver keyed by
 * the name of the current configuration's resolver strategy, asks it for the instance, and stores
 * the result on the navigation state. A missing resolver or a null instance stops navigation with
 * a NavigationException at the ResolveInstance stage.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Error;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolving;

/// <summary>
/// Processes the navigation pipeline stage of instance resolving.
/// </summary>
/// <param name="provider">The application service provider.</param>
internal class InstanceResolver(IAppServiceProvider provider) : INavigationPipelineProcessor
{
    /// <inheritdoc/>
    public Task Process(NavigationState state, CancellationToken ct)
    {
        // The scope is disposed when Process returns, so it lives only for this lookup and the
        // resolve call.
        using var scope = provider.CreateScope();

        var resolver = scope.GetKeyedService<IActivationInstanceResolver>(state.Current.Configuration.ResolverStrategy.Name);
        if (resolver == null)
        {
            throw new NavigationException($"No instance resolver found", state.Uri, state.Current.Name, NavigationStage.ResolveInstance);
        }

        var instance = resolver.Resolve(state);
        if (instance == null)
        {
            throw new NavigationException($"Could not resolve instance for '{state.Current.Name}'", state.Uri, state.Current.Name, NavigationStage.ResolveInstance);
        }

        state.SetInstance(instance);

        return Task.CompletedTask;
    }
}
