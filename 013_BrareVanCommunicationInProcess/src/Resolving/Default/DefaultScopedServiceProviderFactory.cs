/*
 * Each Create call opens a new async scope from the injected provider and wraps it. Every returned
 * provider therefore owns its own scope, which must be disposed.
 */
using Microsoft.Extensions.DependencyInjection;
using System;

namespace BrareVan.Communication.InProcess.Resolving.Default;

internal sealed class DefaultScopedServiceProviderFactory : IScopedServiceProviderFactory
{
    private readonly IServiceProvider _serviceProvider;

    public DefaultScopedServiceProviderFactory(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public IScopedServiceProvider Create()
    {
        var scopedServiceProvider = _serviceProvider.CreateAsyncScope();
        return new DefaultScopedServiceProvider(scopedServiceProvider);
    }
}
