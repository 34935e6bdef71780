/*
 * Wraps a single async service scope. Services resolve from that scope's provider, and
 * asynchronous disposal disposes the scope along with the disposable services it created.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess.Resolving.Default;

internal sealed class DefaultScopedServiceProvider : IScopedServiceProvider
{
    private readonly AsyncServiceScope _asyncScope;

    public DefaultScopedServiceProvider(in AsyncServiceScope asyncScope)
    {
        _asyncScope = asyncScope;
    }

    public object? GetService(Type serviceType)
    {
        return _asyncScope.ServiceProvider.GetService(serviceType);
    }

    public async ValueTask DisposeAsync()
    {
        await _asyncScope.DisposeAsync().ConfigureAwait(false);
    }
}
