/*
 * Base for factories that combine several scopes: subclasses create the scopes, and the returned
 * MultiScopedServiceProvider takes them over and disposes them.
 */
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Communication.EventBus.Resolving;

public abstract class MultiScopedServiceProviderFactory : IScopedServiceProviderFactory
{
    public IScopedServiceProvider Create()
    {
        var scopes = CreateServiceScopes();
        return new MultiScopedServiceProvider(in scopes);
    }

    protected abstract AsyncServiceScope[] CreateServiceScopes();
}
