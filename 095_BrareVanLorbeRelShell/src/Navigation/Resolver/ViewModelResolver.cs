/*
 * Turns a view model name into a fresh instance resolved in its own child lifetime scope, and
 * hands that scope to the returned ViewModelResolveResult to own. Any failure disposes that scope
 * before rethrowing, whether the name is unknown, the type is unregistered or the type is not a
 * Screen.
 */
using System;
using Autofac;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolver;

internal sealed class ViewModelResolver : IViewModelResolver
{
    private readonly ILifetimeScope _lifetimeScope;
    private readonly IViewModelTypeResolver _typeResolver;

    public ViewModelResolver(
        ILifetimeScope lifetimeScope,
        IViewModelTypeResolver typeResolver)
    {
        _lifetimeScope = lifetimeScope;
        _typeResolver = typeResolver;
    }

    public ViewModelResolveResult ResolveByName(string name)
    {
        ILifetimeScope? instanceScope = null;

        try
        {
            // One child scope per call, so each view model's dependencies are released together
            // with it.
            instanceScope = _lifetimeScope.BeginLifetimeScope();

            var modelType = _typeResolver.GetType(name);
            var maybeModel = instanceScope.ResolveOptional(modelType);

            ViewModelResolveResult result;

            if (maybeModel is not null)
            {
                if (maybeModel is not Caliburn.Micro.Screen screen)
                {
                    throw new InvalidOperationException(
                        $"{maybeModel.GetType()} is not of type Screen");
                }

                result = new(screen, instanceScope);
            }
            else
            {
                // ResolveOptional gives null when the type is not registered; the type name
                // becomes the exception's parameter name.
                throw new ArgumentException("Cannot resolve viewmodel", modelType.Name);
            }

            return result;
        }
        catch
        {
            TryCleaningUpLifetimeScope(instanceScope);
            throw;
        }
    }

    /// <summary>
    /// Disposal errors are swallowed so that the rethrow still gives the caller the original
    /// exception.
    /// </summary>
    private static void TryCleaningUpLifetimeScope(IDisposable? currentInstanceScope)
    {
        try
        {
            currentInstanceScope?.Dispose();
        }
        catch
        {
            // We tried
        }
    }

}
