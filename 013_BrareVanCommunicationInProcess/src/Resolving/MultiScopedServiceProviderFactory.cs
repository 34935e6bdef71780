/*
 * Base class for factories that span several containers. Subclasses supply the scopes, and Create
 * wraps them all in one multi-scope provider.
 */
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Communication.InProcess.Resolving;

public abstract class MultiScopedServiceProviderFactory : IScopedServiceProviderFactory
{
    public IScopedServiceProvider Create()
    {
        var scopes = CreateServiceScopes();
        return new MultiScopedServiceProvider(scopes);
    }

    protected abstract AsyncServiceScope[] CreateServiceScopes();
}
