using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Shared;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers T as itself and under each interface it implements; the interfaces resolve
    /// through T, so a singleton is one instance whichever type is asked for.
    /// </summary>
    public static IServiceCollection AddAsSelfAndImplementedInterfaces<T>(this IServiceCollection services,
        ServiceLifetime lifetime = ServiceLifetime.Singleton) where T : class
    {
        services.Add(new ServiceDescriptor(typeof(T), typeof(T), lifetime));
        foreach (var contract in typeof(T).GetInterfaces())
        {
            services.Add(new ServiceDescriptor(contract, provider => provider.GetRequiredService<T>(), lifetime));
        }

        return services;
    }
}
