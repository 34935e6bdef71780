/*
 * Creates a fresh async scope from the root provider on every Create call; the caller owns the
 * returned provider and must dispose it to end the scope.
 */
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Communication.EventBus.Resolving.Default;

internal sealed class DefaultScopedServiceProviderFactory : IScopedServiceProviderFactory
{
    private readonly IServiceProvider _serviceProvider;
    
    public DefaultScopedServiceProviderFactory(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public IScopedServiceProvider Create()
    {
        var scope = _serviceProvider.CreateAsyncScope();
        return new DefaultScopedServiceProvider(in scope);
    }
}
