/*
 * Adapts one AsyncServiceScope to IScopedServiceProvider: services resolve from that scope, and
 * disposing this object disposes the scope along with the disposable services it created.
 */
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Communication.EventBus.Resolving.Default;

internal sealed class DefaultScopedServiceProvider : IScopedServiceProvider
{
    private readonly AsyncServiceScope _asyncScope;
    
    public DefaultScopedServiceProvider(in AsyncServiceScope asyncScope)
    {
        _asyncScope = asyncScope;
    }

    public object? GetService(Type serviceType) => _asyncScope.ServiceProvider.GetService(serviceType);

    public async ValueTask DisposeAsync() => await _asyncScope.DisposeAsync().ConfigureAwait(false);
}
