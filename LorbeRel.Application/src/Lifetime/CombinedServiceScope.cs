using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace LorbeRel.Application.Lifetime;

/// <summary>
/// One lifetime scope that answers both the Autofac registrations and the MS DI ones (keyed
/// services included); disposing it disposes what it created.
/// </summary>
public sealed class CombinedServiceScope(ILifetimeScope scope) : ICombinedServiceScope
{
    private readonly AutofacServiceProvider _provider = new(scope);

    public IEnumerable<T> GetServices<T>(Type type) =>
        ((IEnumerable<object>)_provider.GetRequiredService(typeof(IEnumerable<>).MakeGenericType(type))).Cast<T>();

    public IEnumerable<T> GetKeyedServices<T>(string key) => _provider.GetKeyedServices<T>(key);

    public void Dispose() => scope.Dispose();
}
