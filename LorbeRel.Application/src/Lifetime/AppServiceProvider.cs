using System;
using Autofac;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace LorbeRel.Application.Lifetime;

/// <summary>
/// The shell's view of the one Autofac container into which the MS DI registrations are merged:
/// scopes and instance locators come from it.
/// </summary>
public sealed class AppServiceProvider(ILifetimeScope scope) : IAppServiceProvider
{
    public ICombinedServiceScope CreateScope() => new CombinedServiceScope(scope.BeginLifetimeScope());

    public IInstanceLocator<T> CreateInstanceLocator<T>(Type type) =>
        new ServiceProviderInstanceLocator<T>(type, scope.Resolve<IServiceProvider>());
}
