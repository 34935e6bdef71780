using System;
using System.Windows.Markup;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

/// <summary>
/// Locator that gets instances from service provider.
/// </summary>
public sealed class ServiceProviderInstanceLocator<T> : IInstanceLocator<T>, IDisposable
{
    private readonly Type _type;
    private readonly IServiceProvider _serviceProvider;
    private IServiceScope? _scope;

    public ServiceProviderInstanceLocator(Type type, IServiceProvider serviceProvider)
    {
        _type = type;
        _serviceProvider = serviceProvider;
    }

    /// <summary>
    /// Each call disposes the prior scope and with it anything it created, so an earlier instance
    /// should not be used afterwards.
    /// </summary>
    public T GetInstance()
    {
        _scope?.Dispose();

        // by default scoped service is invalid to be used outside of its scope
        _scope = _serviceProvider.CreateScope();

        // Throws when the type is not registered; the cast throws if the service is not a T.
        T instance = (T)_scope.ServiceProvider.GetRequiredService(_type);

        // Provides call to constructors of xaml-instantiated elements.
        (instance as IComponentConnector)?.InitializeComponent();

        return instance;
    }

    public void DisposeInstance()
    {
        // Safe to call repeatedly; after it the locator can still hand out a new instance.
        _scope?.Dispose();
        _scope = null;
    }

    public void Dispose() => DisposeInstance();
}
