/*
 * Registers the state registry, its pipes front end and their supporting services as singletons in
 * the dependency injection container.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.LorbeRel.Infrastructure.States.States;
using BrareVan.LorbeRel.Infrastructure.States.States.Interfaces;

namespace BrareVan.LorbeRel.Infrastructure.States.RegisterIoc;

public static class IocExtensions
{
    public static IServiceCollection AddStateRegistry(this IServiceCollection serviceCollection)
    {
        // TryAdd keeps any TimeProvider registered before this call and otherwise uses the system
        // clock; the other services use AddSingleton, so calling this twice adds duplicates and
        // the last one is resolved.
        serviceCollection.TryAddSingleton(TimeProvider.System);
        serviceCollection.AddSingleton<IProcessIdProvider, CurrentProcessIdProvider>();
        serviceCollection.AddSingleton<IStateValuesHolder, StateValuesHolder>();
        serviceCollection.AddSingleton<IResyncCoalescer, ResyncCoalescer>();
        serviceCollection.AddSingleton<IStateRegistry, StateRegistry>();
        serviceCollection.AddSingleton<IStateRegistryPipesFrontEnd, StateRegistryPipesFrontEnd>();
        return serviceCollection;
    }
}
